// Stand-in for the NativeShare plugin: there is no share sheet; a share is logged.
namespace Assets.Plugins
{
    public static class NativeShare
    {
        public static void Share(string body, string filePath, string url, string subject) =>
            UnityEngine.Debug.Log($"NativeShare: {subject} | {body} | {url} | {filePath}");
    }
}
