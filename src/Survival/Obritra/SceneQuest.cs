/*
 * Publishes itself as the static Instance in Awake. While enabled, it activates Checker's game
 * object when EventUILoaded fires. The listener is added in OnEnable and removed in OnDisable.
 */
using UnityEngine;

namespace Survival.Obritra
{
	public class SceneQuest : MonoBehaviour
	{
		public ObritraChecker Checker;
		
		public AtomicActionChecker LogChecker;

		private ObritraInstaller _installer;
		
		public MenuQuestContainer MenuQuest;

		public PanelQuest Panel;

		public static SceneQuest Instance;

		void GetRef(EventUILoaded arg)
		{
			Checker.gameObject.SetActive(true);
		}

		private void Awake()
		{
			Instance = this;
		}

		void OnEnable()
		{
			Events.instance.AddListener<EventUILoaded>(GetRef);
		}
        
		void OnDisable()
		{
			Events.instance.RemoveListener<EventUILoaded>(GetRef);
		}
	}
}
