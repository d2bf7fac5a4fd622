/*
 * When the current login is of the GALBEREL type, copies its id, username and password into a
 * GalberelLoginRequestVO and persists it as JSON, together with the login type, under the same key
 * GalberelLoginCommand reads back.
 */
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;

namespace Assets.Game.Scripts.LoginService.Commands
{
    internal class SaveGalberelLoginCredentialsCommand : Command
    {
        [Inject]
        public ILoginService LoginService { get; set; }

        [Inject]
        public IConfigLoaderService ConfigLoaderService { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        public override void Execute()
        {
            if (LoginService.Info == null || LoginService.Info.Type != Services.Enums.LoginType.GALBEREL)
            {
                // Other login types are left to the next command in the sequence.
                return;
            }

            var vo = new GalberelLoginRequestVO()
            {
                Id = LoginService.Info.Id,
                Username = LoginService.Info.Username,
                Password = LoginService.Info.Password
            };

            PersistenceService.SetString("loginType", "galberel");
            // The "_custom" suffix follows the custom-config flag, so credentials saved under one
            // config are not read under the other.
            PersistenceService.SetString("login_galberel" + (ConfigLoaderService.IsCustomConfigEnabled() ? "_custom" : string.Empty), JsonUtility.ToJson(vo));
            PersistenceService.Save();

            // Fail stops the remaining commands in the sequence.
            Fail();
        }
    }
}
