/*
 * Shows the logo whose channel name equals Platform.ChannelIdentity, pairing ChannelList and
 * LogoList by index. When no paired channel matches, it falls back to defaultLogo.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLogoPanel : MonoBehaviour {
    public GameObject defaultLogo = null;
    public List<string> ChannelList = new List<string>();
    public List<GameObject> LogoList = new List<GameObject>();

    void Start() {
        bool enabled = false;
        int i = 0;
        foreach (string name in ChannelList) {
            // Channels past the end of LogoList are skipped, so they can never count as a match.
            if (i < LogoList.Count) {
                var logo = LogoList[i];
                if (logo) {
                    // Logos that don't match are switched off, not just left alone.
                    logo.SetActive(name == Platform.ChannelIdentity);
                }

                if (name == Platform.ChannelIdentity) {
                    enabled = true;
                }
            }
            i++;
        }

        if (!enabled && defaultLogo) {
            defaultLogo.SetActive(true);
        }
    }

    void Update() {

    }
}
