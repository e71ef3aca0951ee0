/*
 * Wire-cutting minigame. Activate maps difficulty to a wire count and a time limit, and Init then
 * enables that many wires, colours every wire from a shuffled index list, shuffles the cut order
 * and picks a cut point on each active wire. Succeed and Fail add to the base results by defusing
 * or exploding the MiniGameManager's current bomb.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniGameBomb : MiniGame
{
    public GameObject[] wires;
    public Color[] wireColors;

    public List<int> generatedColors { get; private set; }
    public int wireCount { get; private set; }

    public List<Transform> cutPoints { get; private set; }
    public List<int> cutOrder { get; private set; }

    public override void Activate()
    {
        base.Activate();

        // Difficulty 0–3 uses three wires, 4–6 uses four and 7–10 uses five, and within each band
        // the time shrinks as difficulty rises. Any other value skips Init and leaves time as it
        // was.
        switch (difficulty)
        {
            case 0:
                Init(3);
                time = 10f;
                break;
            case 1:
                Init(3);
                time = 7f;
                break;
            case 2:
                Init(3);
                time = 7f;
                break;
            case 3:
                Init(3);
                time = 5f;
                break;

            case 4:
                Init(4);
                time = 8f;
                break;
            case 5:
                Init(4);
                time = 6f;
                break;
            case 6:
                Init(4);
                time = 5f;
                break;

            case 7:
                Init(5);
                time = 10f;
                break;
            case 8:
                Init(5);
                time = 8f;
                break;
            case 9:
                Init(5);
                time = 6f;
                break;
            case 10:
                Init(5);
                time = 4f;
                break;
        }
    }

    public void Init(int wireCount)
    {
        this.wireCount = wireCount;

        for (int i = 0; i < wires.Length; i++)
        {
            if (i < wireCount)
            {
                wires[i].SetActive(true);
            }
            else
            {
                wires[i].SetActive(false);
            }
        }

        //Generate colors
        generatedColors = new List<int>();
        for (int i = 0; i < wireColors.Length; i++)
        {
            generatedColors.Add(i);
        }

        // Five passes each move a random element to the end, so the list keeps every index exactly
        // once. For example, [0,1,2] with index 1 becomes [0,2,1].
        for (int i = 0; i < 5; i++)
        {
            int randomIndex = Random.Range(0, wireColors.Length);
            int value = generatedColors[randomIndex];
            generatedColors.RemoveAt(randomIndex);
            generatedColors.Add(value);
        }

        // This indexes wires by colour position, so wires must hold at least wireColors.Length
        // entries. Inactive wires are coloured too.
        for (int i = 0; i < generatedColors.Count; i++)
        {
            wires[i].GetComponent<MeshRenderer>().material.color = wireColors[generatedColors[i]];
        }

        //Generate cut order
        cutOrder = new List<int>();
        for (int i = 0; i < wireCount; i++)
        {
            cutOrder.Add(i);
        }

        // The same five-pass shuffle over 0..wireCount-1, so cutOrder is a permutation of the
        // active wire indices.
        for (int i = 0; i < 5; i++)
        {
            int randomIndex = Random.Range(0, wireCount);
            int value = cutOrder[randomIndex];
            cutOrder.RemoveAt(randomIndex);
            cutOrder.Add(value);
        }

        //Cut points
        cutPoints = new List<Transform>();
        for (int i = 0; i < wireCount; i++)
        {
            // Each active wire needs at least three children, and one of its first three becomes
            // its cut point.
            int randomIndex = Random.Range(0, 3);
            cutPoints.Add(wires[i].transform.GetChild(randomIndex));
        }
    }

    public override void Succeed()
    {
        base.Succeed();

        // By this point base.Succeed has already ended the round and logged the analytics event.
        Singleton<MiniGameManager>.Instance.currentBomb.Defuse(0);        
        Singleton<GameMaster>.Instance.DeactiveMiniGame(true);
        Debug.Log("MiniGame: Sucessfull");
    }

    public override void Fail()
    {
        base.Fail();

        // base.Fail has already deactivated the minigame and ended the round before the bomb
        // explodes.
        Singleton<MiniGameManager>.Instance.currentBomb.Explode();           
        Singleton<GameMaster>.Instance.DeactiveMiniGame(false);
        Debug.Log("MiniGame: failed");
    }

    public override void End()
    {
        base.End();

        Singleton<UiManager>.Instance.screenMiniGames.End();
    }
}
