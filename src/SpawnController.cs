/*
 * Base class for controllers that track scene objects of one UniqueObjectType and switch them
 * according to spawn state held elsewhere. World-cell events of the matching type add objects to
 * or remove them from the objects list, and arriving objects that isDespawned reports as despawned
 * are hidden at once. A coroutine started in Awake calls CheckSpawn every five seconds. Subclasses
 * override AddListener, RemoveListener, CheckSpawn, Load, ShowDespawed and isDespawned to bind a
 * concrete data source, while the protected helpers find objects by id and do nothing when none is
 * found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour
{
    const float WAIT_TIME = 5f;
    
    public UniqueObjectType spawnControllerType;
    
    public List<UniqueObject> objects = new List<UniqueObject>();

    public void Awake()
    {
        StartCoroutine(CheckTimeSpawn());
        // AddListener is virtual, so subclass subscriptions are made here during the base Awake;
        // OnDestroy undoes them through RemoveListener.
        AddListener();
        Events.instance.AddListener<EventUpdateWorldCell>(ActionUpdateObjectsList);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventUpdateWorldCell>(ActionUpdateObjectsList);
        RemoveListener();
    }
    // try add or remove objects, only if spawn controller type == arg.type
    void ActionUpdateObjectsList(EventUpdateWorldCell arg)
    {
        // Events for other object types are ignored here.
        if (spawnControllerType != arg.type)
            return;
        if (arg.isLoad)
            AddObjects(arg.listObj);
        else
            RemoveObjects(arg.listObj);
    }

    public virtual void AddListener()
    {
        // вызывается для добавления ивентов
    }

    public virtual void RemoveListener()
    {
        // вызывается для удаления ивентов
    }

    public virtual void Load()
    {
        // вызывается для подключения обьектов
    }

    public virtual void ShowDespawed()
    {

    }

    protected void HideStatickObject(int id)
    {
        var findObject = GetObjectsById(id);
        // The implicit bool check fails for a null result, so unknown ids are skipped.
        if (findObject)
            findObject.Hide();
    }

    protected void ShowStatickObject(int id)
    {
        var findObject = GetObjectsById(id);
        if (findObject)
            findObject.Show();
    }

    protected void DespawnStatickObject(UniqueObject findObject)
    {
        if (findObject)
            findObject.DespawnObject();
    }

    protected void SpawnStatickObject(int id)
    {
        var findObject = GetObjectsById(id);
        if (findObject)
            findObject.SpawnObject();
    }

    IEnumerator CheckTimeSpawn()
    {
        while(true)
        {
            // Waits before checking, so the first CheckSpawn runs five seconds after Awake.
            yield return new WaitForSeconds(WAIT_TIME);
            CheckSpawn();
        }
    }

    public virtual void CheckSpawn()
    {
    }

    protected UniqueObject GetObjectsById(int objectUniqueId)
    {
        // Null entries are skipped; with duplicate ids the first match wins.
        return objects.Find(r => r != null && r.uniqueId == objectUniqueId);
    }

    
    void AddObjects(List<UniqueObject> listObj)
    {
        if (listObj == null)
            return;
        for (int i = 0; i < listObj.Count; i++)
        {
            // Objects are appended without checking whether the id is already in the list.
            objects.Add(listObj[i]);
            if (isDespawned(listObj[i].uniqueId))
                HideStatickObject(listObj[i].uniqueId);
        }
    }

    void RemoveObjects(List<UniqueObject> listObj)
    {
        if (listObj != null)
        {
            for (int i = 0; i < listObj.Count; i++)
            {
                // Removes every entry with the incoming id, duplicates included, and leaves null
                // entries in place.
                objects.RemoveAll(r => r != null && r.uniqueId == listObj[i].uniqueId);
            }
        }
    }

    public virtual UniqueObject[] GetChildren(List<UniqueObject> listObj)
    {
        return null;
    }

    public virtual bool isDespawned(int objectUniqueId)
    {
        return false;
    }

    public List<Vector3> GetObject(int typeId)
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i] != null && objects[i].typeId == typeId)
            {
                // Only objects active in the hierarchy count; a child named TargetObject, if
                // present, gives the position instead of the object's own transform.
                if(objects[i].gameObject.activeInHierarchy)
                {
                    var target = objects[i].transform.Find("TargetObject");
                    if(target != null)
                    {
                        list.Add(target.transform.position);
                    }
                    else
                    {
                        list.Add(objects[i].transform.position);
                    }
                }
            }
        }
        return list;
    }
}
