/*
 * Scales this object uniformly so UI keeps a consistent size across screens. ComputeScale picks a
 * base factor from fitTo: 1 for pixelsSpace, a ratio of screen size to target size for
 * screenSpace, or screen DPI over targetedDpi for inchesSpace. It then multiplies by scale and,
 * when curveEnabled is set, by curve evaluated at the screen's size in inches. The result is
 * cached and written to localScale every frame while enabled, but it is recomputed only in Start
 * unless ComputeScale is called again.
 */
using UnityEngine;

namespace UnityHelpers
{
    [ExecuteInEditMode]
    public class UICameraController : MonoSingleton<UICameraController> {
        public bool simulateInEditMode = false;        
        public bool curveEnabled = false;
        public float scale = 1.0f; // Extra scale
        /// <summary>
        /// The default keys map screen size in inches to a multiplier: 0.8 up to 2 inches, 1.0 from
        /// 3.5 to 4, and rising to 1.5 at 11.
        /// </summary>
        public AnimationCurve curve = new AnimationCurve(defaultCurveKeyframes);
        public inches inchesAlong = inches.diagonal;
        public mode fitTo = mode.inchesSpace;
        /// <summary>
        /// The reference resolution used only in screenSpace mode.
        /// </summary>
        public Vector2 targetedSize = new Vector2(800.0f, 480.0f);
        public sizes fitToScreenSpace = sizes.lowerDifference;
        /// <summary>
        /// In inchesSpace mode, a screen at exactly this DPI gets scale 1.
        /// </summary>
        public float targetedDpi = 252.0f;
        public float editorDpiForPreview = 121.0f;
        /// <summary>
        /// Holds the last computed scale and stays at one until ComputeScale runs.
        /// </summary>
        private Vector3 scale3f = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Overwritten by every ComputeScale call; setting it directly doesn't change the
        /// transform.
        /// </summary>
        public float targetScale = 1.0f;

        /// <summary>
        /// Static initializers run before instance field initializers, so curve always receives
        /// these keys.
        /// </summary>
        private static Keyframe[] defaultCurveKeyframes = {
            new Keyframe(1.5f, 0.8f), 
            new Keyframe(2.0f, 0.8f),
            new Keyframe(3.5f, 1.0f),
            new Keyframe(3.7f, 1.0f),
            new Keyframe(4.0f, 1.0f),
            new Keyframe(7.9f, 1.3f),
            new Keyframe(9.7f, 1.4f),
            new Keyframe(11.0f, 1.5f) };
        
        public enum mode {
            pixelsSpace,
            screenSpace,
            inchesSpace
        }

        public enum sizes {
            width,
            height,
            diagonal,       
            lowerDifference, // Lover difference between requested and actual size will be taken
            higherDifference // For fill screen with textures choose higher difference (so texture will fit entire screen)
        }

        public enum inches {
            width,
            height,
            diagonal
        }
        
        // Use this for initialization
        void Start () 
        {
            ComputeScale();
            UpdateScale();
        }
    
        void Update () 
        {
            UpdateScale();
        }

        // This function computes the scale value applied to this transform.
        public void ComputeScale() 
        {       
            targetScale = 1.0f;
            // Screen.width and Screen.height are in pixels, Screen.dpi - dots per inch.
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            // Unity reports 0 when the DPI is unknown, and 160 is used instead so the divisions
            // below stay finite.
            float screenDpi = Screen.dpi > 0.0f ? Screen.dpi : 160.0f;

            switch(fitTo) 
            {            
                case mode.pixelsSpace:
                    break;

                case mode.screenSpace:                    
                    switch(fitToScreenSpace) {
                        case sizes.width:                       
                            targetScale = screenWidth / targetedSize.x;
                            break;
                        case sizes.height:                      
                            targetScale = screenHeight / targetedSize.y;
                            break;
                        case sizes.diagonal:
                            // e.g. 1280x720 against 800x480 gives sqrt(2156800 / 870400), about
                            // 1.57.
                            targetScale = Mathf.Sqrt((screenWidth * screenWidth + screenHeight * screenHeight) / 
                                (targetedSize.x * targetedSize.x + targetedSize.y * targetedSize.y)); 
                            break;
                        // Fits along the axis whose size is closer to the target, e.g. 1280x720
                        // against 800x480 has width difference 480 and height difference 240, so
                        // the scale is 720 / 480 = 1.5.
                        case sizes.lowerDifference:
                            float diffWidth = Mathf.Abs(targetedSize.x - screenWidth);
                            float diffHeight = Mathf.Abs(targetedSize.y - screenHeight);
                            if(diffWidth > diffHeight) {
                                targetScale = screenHeight / targetedSize.y;
                            } else {
                                targetScale = screenWidth / targetedSize.x;
                            }
                            break;
                        // The same screen here uses the width, giving 1280 / 800 = 1.6, which
                        // fills the screen.
                        case sizes.higherDifference:
                            diffWidth = Mathf.Abs(targetedSize.x - screenWidth);
                            diffHeight = Mathf.Abs(targetedSize.y - screenHeight);
                            if(diffWidth > diffHeight) {
                                targetScale = screenWidth / targetedSize.x;
                            } else {
                                targetScale = screenHeight / targetedSize.y;
                            }
                            break;
                    }
                    break;

                case mode.inchesSpace:
                    // e.g. 326 DPI over 252 gives about 1.29.
                    targetScale = screenDpi / targetedDpi;
                    break;
            }

            // The extra scale is applied after the mode factor and before the curve.
            targetScale *= scale;

            if(curveEnabled) {
                // If curve enabled we handle it inches situation again                        
                float singleInchAmount = 2.0f; // Some default value
                switch(inchesAlong) {
                    case inches.diagonal:
                    default:
                    {
                        // e.g. 1280x720 at 320 DPI is about 4.59 inches across the diagonal, which
                        // falls between the 4.0 and 7.9 keys, so the multiplier lies between 1.0
                        // and 1.3.
                        singleInchAmount = Mathf.Sqrt(screenWidth*screenWidth + screenHeight*screenHeight) / screenDpi;     
                    }
                    break;
                    case inches.width:
                    singleInchAmount = (screenWidth / screenDpi);
                    break;
                    case inches.height:
                    singleInchAmount = (screenHeight / screenDpi);      
                    break;
                }
                targetScale *= curve.Evaluate(singleInchAmount);
            }

            scale3f = new Vector3(targetScale, targetScale, targetScale);
        }      

        void UpdateScale() 
        {
            if (enabled) 
            {
                // Only the cached value is written here; no scale is computed.
                transform.localScale = scale3f;
            }
        }
    }
}
