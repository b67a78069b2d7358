/*
 * Loads quest templates from an XML text asset under Resources and answers lookups by objective,
 * id, follow-up quests and reward. Every lookup scans the QuestsTemplate array deserialized from
 * the quest elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("quests")]
public class QuestCollection
{
    [XmlElement("quest")]
    public QuestsTemplate[] QuestsTemplate;

    public static QuestCollection LoadFromTextAsset(string path)
    {
        TextAsset _xml = (TextAsset)Resources.Load<TextAsset>(path);
        // The root override makes the "quests" element map to this class.
        XmlSerializer serializer = new XmlSerializer(typeof(QuestCollection), new XmlRootAttribute("quests"));
        StringReader reader = new StringReader(_xml.text);
        QuestCollection _item = serializer.Deserialize(reader) as QuestCollection;
        return _item;
    }

    //Это получение всех заданий с определенной целью
    public List<QuestsTemplate> GetTemplate(QuestsType thing)
    {
        List<QuestsTemplate> list = new List<QuestsTemplate>();

        foreach (var q in QuestsTemplate)
        {
            if (q.objective.thing == thing)
                list.Add(q);
        }
        return list;
    }

    //Получение задания по Id
    public QuestsTemplate GetTemplate(int id)
    {
        // Returns the first template with a matching id, so duplicate ids resolve to the earliest,
        // or null when none matches.
        return Array.Find(QuestsTemplate, x => x.id == id);
    }

    //Получить следующий квест
    public NextQuest[] GetNextQuest(int qt_id)
    {
        QuestsTemplate q = GetTemplate(qt_id);
        // Null marks an unknown quest id, which is separate from a known quest whose nextQuests
        // array is empty.
        if (q != null)
        {
            return q.nextQuests;
        }
        return null;
    }

    //Получаем репутацию за выполнения задания
    public int GetReward(int id)
    {
        // An unknown id yields a reward of 0, the same as a quest whose reward is 0.
        QuestsTemplate qt = GetTemplate(id);
        if (qt != null)
        {
            return qt.reward;
        }
        return 0;
    } 
}
