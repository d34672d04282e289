/*
 * Serializable culling option enums: a per-group show or always-hide choice, and what to do, with
 * or without an error, when the camera lies outside all areas.
 */
using UnityEngine;

[System.Serializable]
public enum CullingOptions {_,Show,AlwaysHide}
[System.Serializable]
public enum CullingCameraOption_OutsideAllAreas {PrintErrorHideAllGroups,PrintErrorShowAllGroups,HideAllGroups,ShowAllGroups};
[System.Serializable]
public enum CullingOptions_Auto {_,Show,AlwaysHide}
[System.Serializable]
public enum CullingCameraOption_OutsideAllAreas_Auto {PrintErrorHideAllGroups,PrintErrorShowAllGroups,HideAllGroups,ShowAllGroups};
