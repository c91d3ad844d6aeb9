using System;
using Gardalor.GUI.Common.ClientConfig;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Plans;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
	/// <summary> Кнопка вызова окна Плана </summary>
	internal class PlansButton : ToolPanelButton
	{
		/// <summary> Ссылка на внешние данные панели инструментов </summary>
		private IToolPanelExternalData _externalData;
		/// <summary> Контейнер с планами </summary>
		public readonly PlansContainer PlansContainer;

		/// <summary> Конструктор </summary>
		/// <param name="externalData">Экземпляр, предоставляющий внешние данные панели инструментов</param>
		/// <param name="commonConfigReader">Интерфейс общих настроек</param>
		/// <param name="pluginClientToolSet">Интерфейс, предоставляющий основной функционал для плагинов</param>
		/// <param name="rtChannelsProvider">Интерфейс для провайдера потоков RT</param>
		/// <param name="clientConfigsProvider">Интерфейс, предоставляющий настройки клиента</param>
		public PlansButton(
			IToolPanelExternalData externalData,
			ICommonConfigReader commonConfigReader,
			IPluginClientToolSet pluginClientToolSet,
			IRtChannelsProvider rtChannelsProvider,
			IClientConfigsProvider clientConfigsProvider,
			GuardController guardController,
			IChannelsInViewController channelsInViewController
		)
		:base(Localization.Strings.Configurator.StagesControl.PlansStage.ToUpper(), "Plan")
		{
			_externalData = externalData;
			PlansContainer = new PlansContainer(
				commonConfigReader,
				pluginClientToolSet,
				_externalData.DecodedVideoProvider,
				rtChannelsProvider,
				clientConfigsProvider,
				guardController,
				channelsInViewController
			);
		}

		public override void Dispose()
		{
			PlansContainer.Dispose();
			_externalData = null;

			base.Dispose();
		}

		/// <summary> Открывает новый план при вызове панели инструментов </summary>
		protected override IUndockableContent TryGetContentInternal()
		{
			base.TryGetContentInternal();

			MethodTimeMeter.Start("OpenPlansWindowFromMainPanel");

			PlansWindow plansWindow = PlansContainer.GetPlanWindow(_externalData.SelectedChannel);
			return new UndockableContent(Localization.Strings.Configurator.StagesControl.PlansStage.ToUpper(), true, true, plansWindow);
		}
	}
}
