/*
 * A Zenject installer for the menu context that registers no bindings.
 */
using DigitalOpus.MB.Core;
using Survival.Obritra;
using UnityEngine;
using Zenject;

namespace Survival.Menu
{
    public class MenuInstaller : MonoInstaller<MenuInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
