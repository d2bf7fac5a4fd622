/*
 * Registers the config loader service with the injector as one shared instance that other contexts
 * can also see.
 */
namespace Assets.Game.Scripts.ConfigLoaderService
{
    using Assets.Game.Scripts.ConfigLoaderService.Services;
    using Assets.Game.Scripts.ConfigLoaderService.Services.Interfaces;
    using Assets.StrangeIoC.scripts.strange.extensions.command.api;
    using Assets.StrangeIoC.scripts.strange.extensions.injector.api;
    using Assets.StrangeIoC.scripts.strange.extensions.mediation.api;

    class ConfigLoaderConfig
	{
		#region Properties

		/// <summary>
		/// Only the injection binder is used; the command and mediation binders receive no bindings
		/// here.
		/// </summary>
		public static void Configure(ICommandBinder commandBinder, IInjectionBinder injectionBinder, IMediationBinder mediationBinder)
		{
			// Bind services.
			injectionBinder.Bind<IConfigLoaderService>().To<Service>().ToSingleton().CrossContext();
		}

		#endregion
	}
}
