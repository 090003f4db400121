/*
 * Shows either the soft-currency or the hard-currency icon, depending on soft. SetSoft changes the
 * flag and refreshes the icons. Start removes the component if either icon is unassigned, leaving
 * both objects as they are.
 */
using UnityEngine;

public class CurrencyIcon : MonoBehaviour
{
    public GameObject iconSoft;

    public GameObject iconHard;

    public bool soft;

    void Start()
    {
        if ( iconSoft == null
             || iconHard == null )
        {
            Destroy(this);
            return;
        }
        UpdateIcon();
    }

    public void UpdateIcon()
    {
        if ( soft )
        {
            iconSoft.SetActive(true);
            iconHard.SetActive(false);
        }
        else
        {
            iconSoft.SetActive(false);
            iconHard.SetActive(true);
        }
    }

    public void SetSoft(bool isSoft)
    {
        soft = isSoft;
        UpdateIcon();
    }
}
