/*
 * Binds UIButtonInvoke to string. A null parameter makes the call pass no argument.
 */
using UnityEngine;

public class UIButtonInvokeString : UIButtonInvoke<string> {
}
