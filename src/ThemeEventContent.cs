/*
 * A Unity asset holding a drop-down list of ThemeEventData, which ThemeEvent and SeasonEvent load
 * and search by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeEventContent : RENVEVIAScriptableObject
{
    [SerializeField]
    private ThemeEventDataDropDownList themeEventDataList = new ThemeEventDataDropDownList();

    public List<ThemeEventData> ThemeEventData { get { return themeEventDataList.List; } }
    public ThemeEventDataDropDownList ThemeEventDataList { get { return themeEventDataList; } }
}
