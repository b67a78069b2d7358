/*
 * Serializable record of one unique or animal object: like the static template, plus the uniqueId
 * that WorldCell copies back onto the pooled UniqueObject when placing it.
 */
namespace BelnoFen.Game.Utility.WorldCell
{
    [System.Serializable]
    public class WorldUniqueObjectTemplate
    {
        public int uniqueId;
        public string name;
        public SerializableVector3 position;

        public SerializableQuaternion rotation;
        public SerializableVector3 scale;

        public WorldUniqueObjectTemplate(int uniqueId, string name, SerializableVector3 pos, SerializableQuaternion rotat, SerializableVector3 scale)
        {
            this.uniqueId = uniqueId;
            this.name = name;
            this.position = pos;

            this.rotation = rotat;
            this.scale = scale;
        }
    }
}
