using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlType("quest")]
public class QuestsTemplate
{
    [XmlAttribute("id")]
    public int id; //Номер квеста
    [XmlAttribute("text")]
    public string text; //Описание квеста
    [XmlAttribute("reward")]
    public int reward; //Уровень репутации начисленный за выполнение задания
   
    /// <summary>
    /// Wrapped list: &lt;prev_quests&gt;&lt;prev_quest/&gt;&lt;/prev_quests&gt;. A missing wrapper
    /// leaves the field null.
    /// </summary>
    [XmlArray("prev_quests")]
    [XmlArrayItem("prev_quest")]
    public PrevQuest[] prevQuests;

    [XmlArray("next_quests"),
    XmlArrayItem("next_quest")]
    public NextQuest[] nextQuests;

    /// <summary>
    /// Read from an &lt;objective&gt; child element, named after the field.
    /// </summary>
    public Objective objective; //Цель квеста
}
