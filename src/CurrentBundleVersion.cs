/*
 * Keeps the build's version, bundle identifier and product name as fixed read-only strings.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
    public static readonly string version = "3.2";
    public static readonly string bundleId = "mobi.galnovia.gun3";
    public static readonly string productName = "Gun";
}
