/*
 * Shows a set of wires in random order and colour and accepts cuts only in ascending index order.
 * Generate loads settings, shuffles colour and prefab indices and hides every prefab and hint. It
 * then activates wireCount prefabs, gives each an index and a colour through Init, and turns the
 * container to a random angle. Activate resets the expected index. CutWire accepts only that
 * index: a wrong cut fails the game and the last correct cut succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameCutWire : MiniGame
{
    public Transform wireContainer;
    public GameObject[] wirePrefabs;
    public Transform[] wirePlaceholders;
    public Image[] hintColors;
    public Color[] wireColors;
    public List<int> generatedColors { get; private set; }
    public int wireCount { get; private set; }
    public List<int> generatedWires { get; private set; }

    private List<UiWire> wires;
    /// <summary>
    /// Next index CutWire expects; Activate sets it to 0.
    /// </summary>
    private int shouldCutWireIndex;

    public MGCutWirePreferences.Settings settings { get; set; }

    public override void Activate()
    {
        base.Activate();
        shouldCutWireIndex = 0;
    }

    public override void Generate()
    {
        base.Generate();
        settings = Singleton<MGCutWirePreferences>.Instance.GenerateSettings();
        wireCount = settings.wireCount;
        time = settings.time;
        timeMax = settings.time;
        generatedColors = new List<int>();
        for (int i = 0; i < wireColors.Length; i++)
        {
            generatedColors.Add(i);
        }

        // Ten random moves to the end; r is drawn from wireColors.Length, which equals the list's
        // count because the list was built from that array.
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, wireColors.Length);
            int tempColor = generatedColors[r];
            generatedColors.RemoveAt(r);
            generatedColors.Add(tempColor);
        }

        generatedWires = new List<int>();
        for (int i = 0; i < wirePrefabs.Length; i++)
        {
            generatedWires.Add(i);
        }
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedWires.Count);
            int tempWire = generatedWires[r];
            generatedWires.RemoveAt(r);
            generatedWires.Add(tempWire);
        }
        for (int i = 0; i < hintColors.Length; i++)
        {
            hintColors[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < wirePrefabs.Length; i++)
        {
            wirePrefabs[i].SetActive(false);
        }
        wires = new List<UiWire>();
        // Counting down means wire 0 is handled last and SetAsLastSibling puts it at the end of
        // the sibling order, where Unity UI draws it on top. With wireCount 3 the order is 2, 1,
        // 0.
        for (int i = wireCount - 1; i >= 0; i--)
        {
            // generatedWires decides which prefab carries cut index i. wireCount must not exceed
            // wirePrefabs.Length or wireColors.Length.
            GameObject w = wirePrefabs[generatedWires[i]];
            w.transform.SetAsLastSibling();
            wires.Add(w.GetComponent<UiWire>());
            w.SetActive(true);
            wires[wires.Count - 1].Init(i, wireColors[generatedColors[i]]);
        }
        // Random turn of 0 to 355 degrees around z.
        wireContainer.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 355f)));
    }

    public bool CutWire(int index)
    {
        // Returns true for the expected cut, and also calls Succeed on the last one; any other
        // index calls Fail and returns false.
        if (index == shouldCutWireIndex)
        {
            shouldCutWireIndex++;
            if (shouldCutWireIndex >= wireCount)
            {
                Succeed();
            }
            return true;
        }
        else
        {
            Fail();
            return false;
        }
    }
}
