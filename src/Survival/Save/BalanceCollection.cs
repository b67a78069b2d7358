/*
 * Declares an empty class with no members.
 */
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace Survival.Save
{
    public class BalanceCollection
    {
    }
}
