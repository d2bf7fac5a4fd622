/*
 * Shares text with an optional url and subject, plus an image as path or Texture2D.
 */
using UnityEngine;

namespace Assets.Core.ShareService.Services.Interfaces
{
    public interface IShareService
    {
        void Share(string text, string imagePath = "", string url = "", string subject = "");
        void Share(string text, Texture2D image, string url = "", string subject = "");
    }
}
