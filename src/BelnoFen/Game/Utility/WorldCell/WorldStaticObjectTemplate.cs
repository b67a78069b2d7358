/*
 * Serializable record of one static object saved by WorldCellSave: the pool name, world position,
 * rotation and scale that WorldCell uses to place it again.
 */
namespace BelnoFen.Game.Utility.WorldCell
{
    [System.Serializable]
    public class WorldStaticObjectTemplate
    {
        public string name;
        public SerializableVector3 position;

        public SerializableQuaternion rotation;
        public SerializableVector3 scale;

        public WorldStaticObjectTemplate(string name, SerializableVector3 pos, SerializableQuaternion rotat, SerializableVector3 scale)
        {
            this.name = name;
            this.position = pos;

            this.rotation = rotat;
            this.scale = scale;
        }
    }
}
