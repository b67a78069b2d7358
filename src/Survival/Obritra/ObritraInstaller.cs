/*
 * Zenject installer that binds six objects assigned in the Inspector, each under its own type, so
 * anything in this context injected with one of those types receives that exact scene instance.
 */
namespace Survival.Obritra {

	using Zenject;
	using UnityEngine;

	public class ObritraInstaller : MonoInstaller<ObritraInstaller> {
		[SerializeField]
		private ObritraChecker _obritraChecker;
		[SerializeField]
		private AtomicActionChecker _atomicChecker;
		[SerializeField]
		private QuestInfoPanel _questInfoPanel;
		[SerializeField]
		private PanelQuest _panelQuest;
		[SerializeField]
		private Survival.Timer.TimerChecker _timerChecker;
		[SerializeField]
		private MenuQuestContainer _menuQuestContainer;
		public override void InstallBindings() {
			Container.BindInstance<ObritraChecker>(_obritraChecker);
			Container.BindInstance<AtomicActionChecker>(_atomicChecker);
			Container.BindInstance<QuestInfoPanel>(_questInfoPanel);
			Container.BindInstance<PanelQuest>(_panelQuest);
			Container.BindInstance<Survival.Timer.TimerChecker>(_timerChecker);
			Container.BindInstance<MenuQuestContainer>(_menuQuestContainer);
		}
	}

}
