/*
 * Marks a test class with a scene name kept without its .unity suffix; IncludeOnScene accepts a
 * scene path equal to that name or whose bare file name equals it.
 */
using System;
using System.IO;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class IntegrationTestAttribute : Attribute
{
    readonly string m_Path;

    public IntegrationTestAttribute(string path)
    {
        if (path.EndsWith(".unity"))
        {
            path = path.Substring(0, path.Length - ".unity".Length);
        }
        m_Path = path;
    }

    public bool IncludeOnScene(string scenePath)
    {
        if (scenePath == m_Path)
            return true;
        return Path.GetFileNameWithoutExtension(scenePath) == m_Path;
    }
}
