/*
 * Serializable save record for one building; LoadObject reads its unique id, type id and parent
 * block id.
 */
using System;
using UnityEngine;

namespace Survival.Building
{
    [Serializable]
    public class BuildingTemplate
    {
        public int buildingUniqueId;
        public int buildingId;
        public int childId;
        public SerializableVector3 pos;
        public int heading;
        public short currentHp;
    }
}
