/*
 * Shares text with an optional image path, URL and subject through the NativeShare plugin. The
 * texture overload first saves the texture as a PNG in persistent storage, then shares that file's
 * path.
 */
using UnityEngine;
using Assets.Core.ShareService.Services.Interfaces;
using Assets.Plugins;

namespace Assets.Core.ShareService.Services {
    public class NativeShareService : IShareService {

        public NativeShareService() {}

        public void Share (string text, string imagePath="", string url="", string subject="") {
            NativeShare.Share(text, imagePath, url, subject);
        }

        public void Share (string text, Texture2D texture, string url="", string subject="") {
            // Every texture share writes to this same fixed file, so each one overwrites the
            // previous image.
            string path = Application.persistentDataPath + "/screenshot.png";
            byte[] bytes = texture.EncodeToPNG();
            System.IO.File.WriteAllBytes(path, bytes);
            Share(text, path, url, subject);
        }
    }
}
