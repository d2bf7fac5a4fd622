/*
 * Loads a ConfigVO through a promise, with overloads adding a force flag and a url; a custom
 * config can be checked for and fetched.
 */
using Assets.Game.Scripts.ConfigLoaderService.Services.VOs;
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;

namespace Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces
{
    internal interface IConfigLoaderService
    {
        ConfigVO Config { get; }
        string GetURL();
        IPromise<ConfigVO> Load();
        IPromise<ConfigVO> Load(bool force);
        IPromise<ConfigVO> Load(string url, bool force = false);
        bool IsCustomConfigEnabled();
        ConfigVO GetCustomConfig();
    }
}
