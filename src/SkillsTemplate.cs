/// <summary>
/// Pairs a byte skill id with a float level.
/// </summary>
public class SkillsTemplate
{
    public byte skillId;
    public float skillLevel;

    public SkillsTemplate(byte id, float level)
    {
        skillId = id;
        skillLevel = level;
    }
}
