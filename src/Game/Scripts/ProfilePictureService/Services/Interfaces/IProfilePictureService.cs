/*
 * Loads a profile picture as a Texture2D promise from a url, a SmartFox User, or an id with file
 * name; thumb defaults to false.
 */
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using Sfs2X.Entities;
using UnityEngine;

namespace Assets.Game.Scripts.ProfilePictureService.Services.Interfaces
{
    internal interface IProfilePictureService
    {
        IPromise<Texture2D> Load(string url);
        IPromise<Texture2D> Load(User user, bool thumb = false);
        IPromise<Texture2D> Load(string id, string fileName, bool thumb = false);
    }
}
