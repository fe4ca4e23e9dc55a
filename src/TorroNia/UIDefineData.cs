/*
 * A plain record that describes one UI panel by id, name and load paths.
 */
namespace TorroNia
{
    /// <summary>
    /// UI数据
    /// </summary>
    public class UIDefineData
    {
        public string path;
        public string name;
        public int id;
        public bool isResources;
        public string resourcesPath;
    }
}
