/*
 * Shows the current challenge word as a row of letters whenever a LetterCollected event arrives,
 * cloning a hidden template once per letter. Each event destroys the previous row, builds a new
 * one and pops the letters in one after another. A delayed call later destroys them.
 */
using UnityEngine;

public class ChallengeNotification : MonoBehaviour 
{
    public GameObject letterPrefabInstance;
    public int letterWidth = 52;

    private GameObject[] letters;
    
    void Start () 
    {
        letterPrefabInstance.SetActive(false);
    }

    void OnEnable()
    {
        EvtBase<EvtDelegate<string>>.Register("LetterCollected", HandleCollectedLetter);
    }

    void OnDisable()
    {
        EvtBase<EvtDelegate<string>>.Unregister("LetterCollected", HandleCollectedLetter);
    }

    void HandleCollectedLetter(string currentWord)
    {
        PrepareLetters(currentWord);
        Show();
    }

    void PrepareLetters(string currentWord)
    {
        char[] cs = currentWord.ToCharArray();

        // For today's challenge word, only the collected count of leading letters appear upper
        // case. Any other word shows every letter upper case.
        int numAct = DailyChallengeController.CurrentWord() == currentWord ? DailyChallengeController.AmountOfCollectedLetters() :currentWord.Length;

        if (letters != null && letters.Length > 0)
        {
            foreach (GameObject go in letters)
            {
                Object.Destroy(go);
            }
        }

        letters = new GameObject[currentWord.Length];

        // The template is activated while cloning so the clones start active, then hidden again
        // afterwards.
        letterPrefabInstance.SetActive(true);

        for (int i = 0; i < currentWord.Length; i++)
        {
            GameObject letterGo = Instantiate(letterPrefabInstance) as GameObject;
            UIText label = letterGo.GetComponent<UIText>();

            letters[i] = letterGo;

            // The row is right-aligned on the template. For a 4-letter word, i = 0 sits at -156
            // and i = 3 sits at 0.
            float pos = (i - currentWord.Length + 1) * letterWidth;

            letterGo.transform.parent = letterPrefabInstance.transform.parent;
            letterGo.transform.localScale = letterPrefabInstance.transform.localScale;
            letterGo.transform.localPosition = letterPrefabInstance.transform.localPosition + Vector3.right * pos;

            char symb = cs[i];
            label.text = (i < numAct ? char.ToUpper(symb) : char.ToLower(symb)).ToString();
        }

        letterPrefabInstance.SetActive(false);
    }

    void Show()
    {
        float delay = 0.0f;

        foreach (GameObject go in letters)
        {
            Vector3 finalScale = go.transform.localScale;
            go.transform.localScale = Vector3.zero;

            UnityHelpers.ActionInterval delayAction = new UnityHelpers.DelayTime(delay);
            UnityHelpers.ActionInterval scaleAction = new UnityHelpers.ScaleTo(finalScale, 0.35f);
            UnityHelpers.ActionInterval expoAction = new UnityHelpers.EaseExponentialOut(scaleAction);

            UnityHelpers.ActionInterval sequence = new UnityHelpers.Sequence(delayAction, expoAction);

            sequence.Start(go);

            delay += 0.3f;
        }

        // For 3 letters the loop leaves delay at 0.9, so cleanup runs at 1.95. That is 1.0 after
        // the last letter, started at 0.6, finishes its 0.35 scale-in.
        delay += 0.3f + 0.35f + 0.4f;

        UnityHelpers.Delayed.Call(delay, () => 
        {
     
            // this != null uses Unity's destroyed-object check, so nothing runs on a destroyed
            // component.
            if (this != null && letters != null && letters.Length > 0)
            {

                foreach (GameObject go in letters)
                {
                    UnityEngine.Object.Destroy(go);
                }

                letters = null;
            }
        }, gameObject);
    }
}
