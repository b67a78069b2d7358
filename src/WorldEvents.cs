/*
 * Event payloads announcing that an animal with the given unique object id has spawned or
 * despawned.
 */
using UnityEngine;

public class EventAnimalDespawn : WorldEvents {

    public int objectUniqueId;

    public EventAnimalDespawn(int objectUniqueId)
    {
        this.objectUniqueId = objectUniqueId;
    }

}

public class EventAnimalSpawn : WorldEvents {

    public int objectUniqueId;

    public EventAnimalSpawn(int objectUniqueId)
    {
        this.objectUniqueId = objectUniqueId;
    }

}
