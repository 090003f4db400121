/*
 * Lazily finds and caches the scene's AddModify instance; at the end of its first frame it calls
 * Init on the assigned LeadPurchaseAK47, which must be set beforehand.
 */
using System.Collections;
using UnityEngine;

public class AddModify : MonoBehaviour
{
    private static AddModify _instance;
    public bool isLeadPurchase;
    public LeadPurchaseAK47New LeadPurchaseAK47;

    public static AddModify Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AddModify>();
            }

            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(IELater());
    }

    IEnumerator IELater()
    {
        // Defers Init until the end of the current frame, after that frame's Start and Update
        // calls have run.
        yield return new WaitForEndOfFrame();
        LeadPurchaseAK47.Init();
    }
}
