/*
 * Zenject installer that registers the scene's serialized RewardPanel and GoToShop instances in
 * the container, so other classes can receive them by injection.
 */
using UnityEngine;
using Zenject;

namespace Survival.Interface.Game.Offer
{
	public class OfferInstaller : MonoInstaller<OfferInstaller> {
		[SerializeField]
		private RewardPanel _rewardPanel;
		
		[SerializeField]
		private GoToShop _goToShop;
		
		public override void InstallBindings() {
			Container.BindInstance(_rewardPanel);
			Container.BindInstance(_goToShop);
		}
	}
}
