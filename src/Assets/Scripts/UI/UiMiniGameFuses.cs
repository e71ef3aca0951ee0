/*
 * Fills random sockets and fuses with colour and letter pairs, so each chosen socket's pair also
 * sits on one active fuse. Generate first restores the fuse positions saved on its first run. It
 * then loads settings and builds letter and colour index lists of fuseCount entries. It picks
 * socketCount sockets and fuseCount fuses, hides the other fuses and hands a subset of the fuse
 * pairs to the chosen sockets. Sockets without a pair are initialised blank. Check calls Succeed
 * once every socket that received a pair reports isPlugged.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiMiniGameFuses : MiniGame
{
    public UiFuseSocket[] sockets;
    public UiFuse[] fuses;
    public Color[] colors;
    public Color[] textColors;
    public string[] letters;

    private List<int> generatedLetters;
    private List<int> generatedColors;
    private List<int> generatedSockets;
    private List<int> generatedFuses;
    private List<int> generatedSocketSettings;

    private Vector2[] fusesOriginPosition;
    private bool isFusesPositionSaved;

    public MGFusesPreferences.Settings settings { get; set; }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Generate()
    {
        base.Generate();

        // The first Generate records each fuse's local position; later calls move every fuse back
        // there so a new round starts from the original layout.
        if (!isFusesPositionSaved)
        {
            isFusesPositionSaved = true;
            fusesOriginPosition = new Vector2[fuses.Length];
            for (int i = 0; i < fuses.Length; i++)
            {
                fusesOriginPosition[i] = new Vector2(fuses[i].transform.localPosition.x, fuses[i].transform.localPosition.y);
            }
        }
        else
        {
            for (int i = 0; i < fuses.Length; i++)
            {
                fuses[i].transform.localPosition = fusesOriginPosition[i];
            }
        }

        settings = Singleton<MGFusesPreferences>.Instance.GenerateSettings();
        Debug.Log("MiniGameFusesSettings: sockets:" + settings.socketCount + " fuses:" + settings.fuseCount + " colors:" + settings.colorCount + " time:" + settings.time);

        time = settings.time;
        timeMax = settings.time;

        generatedLetters = new List<int>();
        for (int i = 0; i < letters.Length; i++)
        {
            generatedLetters.Add(i);
        }

        // Ten random moves to the end, a partial shuffle.
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedLetters.Count);
            int temp = generatedLetters[r];
            generatedLetters.RemoveAt(r);
            generatedLetters.Add(temp);
        }

        // Brings the letter list to exactly fuseCount: extras are removed at random, and a
        // shortfall is filled by repeating random existing letters. Four letters with fuseCount 6
        // adds two duplicates.
        if (generatedLetters.Count > settings.fuseCount)
        {
            for (int i = generatedLetters.Count - settings.fuseCount; i > 0; i--)
            {
                generatedLetters.RemoveAt(Random.Range(0, generatedLetters.Count));
            }
        }
        else
        {
            for (int i = settings.fuseCount - generatedLetters.Count; i > 0; i--)
            {
                generatedLetters.Add(generatedLetters[Random.Range(0, generatedLetters.Count)]);
            }
        }

        generatedColors = new List<int>();
        for (int i = 0; i < colors.Length; i++)
        {
            generatedColors.Add(i);
        }

        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedColors.Count);
            int temp = generatedColors[r];
            generatedColors.RemoveAt(r);
            generatedColors.Add(temp);
        }

        // First trims the colour list to colorCount.
        if (settings.colorCount < generatedColors.Count)
        {
            for (int i = generatedColors.Count - settings.colorCount; i > 0; i--)
            {
                generatedColors.RemoveAt(Random.Range(0, generatedColors.Count));
            }
        }

        // Then resizes from colorCount to fuseCount. colorCount 3 with fuseCount 5 appends two
        // repeated colours, giving five entries that line up with the five fuses.
        if (settings.colorCount > settings.fuseCount)
        {
            for (int i = 0; i < settings.colorCount - settings.fuseCount; i++)
            {
                generatedColors.RemoveAt(Random.Range(0, generatedColors.Count));
            }
        }
        else
        {
            for (int i = 0; i < settings.fuseCount - settings.colorCount; i++)
            {
                generatedColors.Add(generatedColors[Random.Range(0, generatedColors.Count)]);
            }
        }

        generatedSockets = new List<int>();
        for (int i = 0; i < sockets.Length; i++)
        {
            // All sockets are re-enabled each round; unchosen ones are not hidden but made blank
            // further down.
            sockets[i].gameObject.SetActive(true);
            generatedSockets.Add(i);
        }

        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedSockets.Count);
            int temp = generatedSockets[r];
            generatedSockets.RemoveAt(r);
            generatedSockets.Add(temp);
        }

        // Drops sockets.Length minus socketCount random entries, leaving socketCount shuffled
        // socket indices.
        for (int i = 0; i < sockets.Length - settings.socketCount; i++)
        {
            int r = Random.Range(0, generatedSockets.Count);
            generatedSockets.RemoveAt(r);
        }

        generatedFuses = new List<int>();
        for (int i = 0; i < fuses.Length; i++)
        {
            fuses[i].gameObject.SetActive(true);
            generatedFuses.Add(i);
        }

        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedFuses.Count);
            int temp = generatedFuses[r];
            generatedFuses.RemoveAt(r);
            generatedFuses.Add(temp);
        }

        // Hides and removes the surplus fuses, leaving fuseCount active fuse indices in mixed
        // order.
        for (int i = 0; i < fuses.Length - settings.fuseCount; i++)
        {
            int r = Random.Range(0, generatedFuses.Count);
            fuses[generatedFuses[r]].gameObject.SetActive(false);
            generatedFuses.RemoveAt(r);
        }

        // Indices into generatedColors and generatedLetters, which are the same positions that
        // generatedFuses uses. Cutting it down to the socket count gives each chosen socket the
        // pair of one fuse. With five fuses and three sockets, two of 0 to 4 are removed. With
        // more sockets than pairs nothing is removed, and the extra sockets stay blank.
        generatedSocketSettings = new List<int>();
        for (int i = 0; i < generatedColors.Count; i++)
        {
            generatedSocketSettings.Add(i);
        }

        for (int i = 0; i < generatedColors.Count - generatedSockets.Count; i++)
        {
            generatedSocketSettings.RemoveAt(Random.Range(0, generatedSocketSettings.Count));
        }

        // Cleared first so the loop at the end of this setup can find sockets that got no pair in
        // this round.
        for (int i = 0; i < sockets.Length; i++)
        {
            sockets[i].isInitiated = false;
        }

        for (int i = 0; i < generatedSocketSettings.Count; i++)
        {
            sockets[generatedSockets[i]].Init(colors[generatedColors[generatedSocketSettings[i]]], textColors[generatedColors[generatedSocketSettings[i]]], generatedColors[generatedSocketSettings[i]], letters[generatedLetters[generatedSocketSettings[i]]], false);
        }

        for (int i = 0; i < sockets.Length; i++)
        {
            if (!sockets[i].isInitiated)
            {
                // A blank socket gets white colours, colour index 0, an empty letter and a final
                // argument of true.
                sockets[i].Init(Color.white, Color.white, 0, string.Empty, true);
            }
        }

        for (int i = 0; i < generatedFuses.Count; i++)
        {
            // The fuse at position i gets pair i, the same pair a socket receives when i is in
            // generatedSocketSettings.
            fuses[generatedFuses[i]].Init(colors[generatedColors[i]], textColors[generatedColors[i]], generatedColors[i], letters[generatedLetters[i]]);
        }

    }

    /// <summary>
    /// Only sockets that received a pair are checked. With no pairs at all the loop does not run
    /// and Succeed is called at once.
    /// </summary>
    public void Check()
    {
        bool pass = true;
        for (int i = 0; i < generatedSocketSettings.Count; i++)
        {
            if (!sockets[generatedSockets[i]].isPlugged)
            {
                pass = false;
                break;
            }
        }

        if (pass)
            Succeed();

    }
}
