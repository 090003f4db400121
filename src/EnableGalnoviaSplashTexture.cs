/*
 * At startup, picks one of five phone splash objects for the current distribution channel, shows
 * it, and frees the others. Awake also overwrites the language preference, sets swipe controls on
 * the first run, and destroys every tablet splash. When a logo changer is assigned, it receives
 * the chosen splash. The same channel test runs four times in the same order, and every run must
 * pick the same splash so that the shown object is never one that was destroyed. The loader is
 * enabled half a second later, and OnDestroy releases the splash held by the logo changer.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnableGalnoviaSplashTexture : MonoBehaviour {
    public GameObject iPadRetinaSplash;
    public GameObject iPadSplash;
    public GameObject iPhoneSplash;
    public GameObject iPadRetinaSplash2;
    public GameObject iPadSplash2;
    public GameObject iPhoneSplash2;
    public GameObject iPadRetinaSplash3;
    public GameObject iPadSplash3;
    public GameObject iPhoneSplash3;
    public GameObject iPadRetinaSplash4;
    public GameObject iPadSplash4;
    public GameObject iPhoneSplash4;
    public GameObject iPadRetinaSplash5;
    public GameObject iPadSplash5;
    public GameObject iPhoneSplash5;
    public LoaderLogic loaderLogic;
    public LogoChanger logoChanger;

    void Awake() {
        // This runs on every Awake, so any language stored earlier under this key is replaced at
        // each launch.
        PlayerPrefs.SetString("Language", "Chinese");
        // The default of true makes a missing key count as a first run. Writing false keeps later
        // launches from resetting a control type the player has since chosen.
        if(ObscuredPrefs.GetBool("FirstSetControl", true)){
            UserPreferences.currentControlsType = ControlsType.SWIPE;
            ObscuredPrefs.SetBool("FirstSetControl", false);
        }
        DDebug.LogWarning("AWAKE");
        // isOfficial is only consulted when none of the three channel identities match. A channel
        // build therefore shows its own splash even when IsOfficial returns true.
        bool isOfficial = Platform.Instance.IsOfficial();
        // Mapping used by every chain below: Unicom keeps splash 3, Mi keeps 4, Yixin keeps 5,
        // official keeps 2, and anything else keeps the first splash.
        if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_UNICOM) {
            iPhoneSplash.SetActive(false);
            iPhoneSplash2.SetActive(false);
            iPhoneSplash3.SetActive(true);
            iPhoneSplash4.SetActive(false);
            iPhoneSplash5.SetActive(false);
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI) {
            iPhoneSplash.SetActive(false);
            iPhoneSplash2.SetActive(false);
            iPhoneSplash3.SetActive(false);
            iPhoneSplash4.SetActive(true);
            iPhoneSplash5.SetActive(false);
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN) {
            iPhoneSplash.SetActive(false);
            iPhoneSplash2.SetActive(false);
            iPhoneSplash3.SetActive(false);
            iPhoneSplash4.SetActive(false);
            iPhoneSplash5.SetActive(true);
        } else if(isOfficial) {
            iPhoneSplash.SetActive(false);
            iPhoneSplash2.SetActive(true);
            iPhoneSplash3.SetActive(false);
            iPhoneSplash4.SetActive(false);
            iPhoneSplash5.SetActive(false);
        } else {
            iPhoneSplash.SetActive(true);
            iPhoneSplash2.SetActive(false);
            iPhoneSplash3.SetActive(false);
            iPhoneSplash4.SetActive(false);
            iPhoneSplash5.SetActive(false);
        }
        
        // firstLogo must be the same object activated above, because the block below destroys the
        // four others and OnDestroy later frees this one.
        if(logoChanger != null){
            if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_UNICOM) {
                logoChanger.firstLogo = iPhoneSplash3;
            } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI) {
                logoChanger.firstLogo = iPhoneSplash4;
            } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN) {
                logoChanger.firstLogo = iPhoneSplash5;
            } else if(isOfficial) {
                logoChanger.firstLogo = iPhoneSplash2;
            } else {
                logoChanger.firstLogo = iPhoneSplash;
            }
        }

        // Tablet variants are destroyed whatever the channel. Their textures are not unloaded
        // here, unlike the phone splashes.
        Destroy(iPadSplash);
        Destroy(iPadRetinaSplash);
        Destroy(iPadSplash2);
        Destroy(iPadRetinaSplash2);
        Destroy(iPadSplash3);
        Destroy(iPadRetinaSplash3);
        Destroy(iPadSplash4);
        Destroy(iPadRetinaSplash4);
        Destroy(iPadSplash5);
        Destroy(iPadRetinaSplash5);

        // Each texture reference is read before its object is destroyed so it can still be passed
        // to UnloadAsset. For example, on the Mi channel splashes 1, 2, 3 and 5 go and only 4
        // remains.
        if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_UNICOM) {
            Texture texture = iPhoneSplash.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash2.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash2);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash4.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash4);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash5.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash5);
            Resources.UnloadAsset(texture);
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI) {
            Texture texture = iPhoneSplash.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash2.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash2);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash3.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash3);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash5.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash5);
            Resources.UnloadAsset(texture);
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN) {
            Texture texture = iPhoneSplash.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash2.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash2);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash3.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash3);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash4.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash4);
            Resources.UnloadAsset(texture);
        } else if(isOfficial) {
            Texture texture = iPhoneSplash.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash3.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash3);
            Resources.UnloadAsset(texture);
            
            texture = iPhoneSplash4.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash4);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash5.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash5);
            Resources.UnloadAsset(texture);
        } else {
            Texture texture = iPhoneSplash2.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash2);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash3.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash3);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash4.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash4);
            Resources.UnloadAsset(texture);

            texture = iPhoneSplash5.GetComponent<UITexture>().mainTexture;
            Destroy(iPhoneSplash5);
            Resources.UnloadAsset(texture);
        }

        // The kept splash is made fully opaque. With a logo changer present, the changer is
        // enabled to take over from firstLogo. Without one, the same channel chain picks which
        // widget to show.
        if(logoChanger != null){
            logoChanger.firstLogo.GetComponent<UIWidget>().alpha = 1;
            logoChanger.enabled = true;
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_UNICOM) {
            iPhoneSplash3.GetComponent<UIWidget>().alpha = 1;
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI) {
            iPhoneSplash4.GetComponent<UIWidget>().alpha = 1;
        } else if(Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN) {
            iPhoneSplash5.GetComponent<UIWidget>().alpha = 1;
        } else if(isOfficial) {
            iPhoneSplash2.GetComponent<UIWidget>().alpha = 1;
        } else {
            iPhoneSplash.GetComponent<UIWidget>().alpha = 1;
        }

        // This needs a parent transform with a camera component; without one this line throws.
        transform.parent.camera.clearFlags = CameraClearFlags.SolidColor;

        // The loader starts only after a 0.5 second delay, while the splash is already on screen.
        if(loaderLogic != null) {
            UnityHelpers.Delayed.Call(0.5f, delegate() {
                loaderLogic.enabled = true;
            }, gameObject);
        }
    }

    void OnDestroy() {
        // The kept splash and its texture are released only through the logo changer. Without one,
        // they are not released here.
        if(logoChanger != null){
            Texture texture = logoChanger.firstLogo.GetComponent<UITexture>().mainTexture;
            Destroy(logoChanger.firstLogo);
            Resources.UnloadAsset(texture);
        }
    }
}
