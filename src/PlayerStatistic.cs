/*
 * Counts player events (deaths, kills, builds, crafts, shots, days, play time, damage, resources
 * and created items) and pushes each new total to static fields or achievement methods on
 * GPGSLogin. Every counter only grows except GetDamage, which AddDeads resets.
 */
using System.Collections.Generic;

public class PlayerStatistic
{
    public Dictionary<int, int> KillsDict = new Dictionary<int, int>();

    public Dictionary<string, int> CreateDict = new Dictionary<string, int>();

    public Dictionary<int, int> ResourcesDict = new Dictionary<int, int>();

    public long time;
    public int daysCount;

    public int Deads;
    public int Kills;
    public int Builds;
    public int CraftItem;
    public float GetDamage;
    public int ShootCount;

    public void AddDeads()
    {
        GetDamage = 0;
        Deads++;
        // The mirrored GPGSLogin counter rises on every call. If the local count is at or below
        // it, it gains one; otherwise it jumps to the local count. Local 3 and stored 10 give 11,
        // while local 12 and stored 10 give 12. Kills, builds and shots below use the same rule.
        GPGSLogin.Deads = Deads <= GPGSLogin.Deads ? GPGSLogin.Deads + 1 : Deads;
    }

    public void AddKills(int type)
    {
        Kills++;
        GPGSLogin.Kills = Kills <= GPGSLogin.Kills ? GPGSLogin.Kills + 1 : Kills;

        if (!KillsDict.ContainsKey(type))
        {
            KillsDict.Add(type, 1);
        }
        else
        {
            KillsDict[type] += 1;
        }

        // Passes the running count for this type, not the total number of kills.
        GPGSLogin.UpdateAchivmentKillsTypeCount(type, KillsDict[type]);
    }

    public void AddResources(int type)
    {
        if (!ResourcesDict.ContainsKey(type))
        {
            ResourcesDict.Add(type, 1);
        }
        else
        {
            ResourcesDict[type] += 1;
        }

        GPGSLogin.UpdateAchivmentResourcesTypeCount(type, ResourcesDict[type]);
    }

    public void AddBuilds()
    {
        Builds++;
        GPGSLogin.Builds = Builds <= GPGSLogin.Builds ? GPGSLogin.Builds + 1 : Builds;
    }

    public void AddShoot()
    {
        ShootCount++;
        GPGSLogin.ShootCount = ShootCount <= GPGSLogin.ShootCount ? GPGSLogin.ShootCount + 1 : ShootCount;
    }

    public void AddCraftItem(string name, int count)
    {
        CraftItem += count;
        // Same rule with count as the step: local 5, stored 20 and count 2 give 22.
        GPGSLogin.CraftItem = CraftItem <= GPGSLogin.CraftItem ? GPGSLogin.CraftItem + count : CraftItem;
    }

    public void AddCreateDict(string name, int count)
    {
        if (name == null)
            return;

        if (!CreateDict.ContainsKey(name))
        {
            CreateDict.Add(name, count);
        }
        else
        {
            CreateDict[name] += count;
        }

        // The whole dictionary is passed after each update. A null name is dropped before any
        // count changes.
        GPGSLogin.UpdateAchivmentCreateItem(CreateDict);
    }


    public void AddDay()
    {
        daysCount++;
        if (daysCount > GPGSLogin.Day)
        {
            GPGSLogin.Day = daysCount;
        }
    }

    public void AddTime(long delta)
    {
        time += delta;
        // time / 60f minus TimeM is truncated toward zero. For example, time 150 and TimeM 1 give
        // 1.5, which becomes 1, so TimeM becomes 2. When TimeM is already ahead the result is
        // negative and nothing changes.
        int newTime = (int)((time / 60f) - GPGSLogin.TimeM);
        if (newTime >= 1)
        {
            GPGSLogin.TimeM += newTime;
        }
    }

    public void AddDamage(float dmg)
    {
        GetDamage += dmg;
        // GetDamage is reset only in AddDeads, so the 5000 threshold counts per life. Once it is
        // reached, every further hit calls UpdateAchivmentGetDamage again.
        if (GetDamage >= 5000)
        {
            GPGSLogin.UpdateAchivmentGetDamage();
        }
    }
}
