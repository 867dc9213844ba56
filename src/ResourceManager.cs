/*
 * Loads assets from Unity's Resources folders by path and holds a serialized list of path entries
 * that can be cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : Manager<ResourceManager>
{
    public List<ResourcePathEntry> ResourcesPathEntries = new List<ResourcePathEntry>();

    public Object LoadAsset(string path)
    {
        // Resources.Load returns null when no asset exists at the path.
        Object result = Resources.Load(path);

        return result;
    }

    public Object[] LoadAllAssets(string path)
    {
        Object[] result = Resources.LoadAll(path);

        return result;
    }

    public void ReleasePathsEntries()
    {
        ResourcesPathEntries.Clear();
    }
}

[System.Serializable]
public class ResourcePathEntry
{
    public string Path;
    public string[] ResourcesPaths;
}
