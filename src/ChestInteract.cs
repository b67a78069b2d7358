/*
 * Serializable chest record with type, unique id, open flag, saved items and money, where money is
 * a type and a count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChestInteract
{
    public int type;
    public int objectUniqueId;
    public bool isOpen;
    public List<SavePlayerItems> items;
    public ChestTemplateMoney money;
}

[Serializable]
public class ChestTemplateMoney
{
    public int type;
    public int count;
}
