/*
 * Sends a report with a texture, mail, type and message, resolving a plain promise.
 */
using Assets.StrangeIoC.scripts.strange.extensions.promise.api;
using UnityEngine;

namespace Assets.Game.Scripts.ReportService.Services.Interfaces
{
    internal interface IReportService
    {
        IPromise Report(Texture2D texture, string mail, string type, string message);
    }
}
