/*
 * Stores the player's offer state (bought, looked at, active, current, cached and expired offers,
 * plus subscriptions) as one XML document under the persistent data folder. LoadFromPersistentData
 * makes sure the folder exists, asks LoadSaveHelper for a readable file, and writes a fresh file
 * before reading if none is found. SaveCurrentUserOffers and DeleteCurrentOffers work on the same
 * data/currentOffers name, and DeleteCurrentOffers also removes its Old copy. GetOffer searches
 * the cached timed offers, subscriptions and auto offer lists by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    [XmlType("current_user_offers")]
    [Serializable]
    public class CurrentUserOffers
    {
        /// <summary>
        /// Compared with OffersCollections.Version in CheckVersion to detect stored data that is
        /// older than the offer definitions.
        /// </summary>
        [XmlAttribute("version")] public int Version = 0;

        [XmlElement("first_launch")] public DateTime FirstLaunch = DateTime.MinValue;

        [XmlArray("buyed_offers")] public Offer[] BuyedOffers;

        [XmlArray("looked_offers")] public Offer[] LookedOffers;

        [XmlArray("active_auto_offers")] public AutoOffer[] ActiveAutoOffers;

        [XmlArray("current_offers")] public TimedOffer[] CurrentTimedOffers;

        [XmlArray("current_subscriptions")] public Subscription[] CurrentSubscriptions;

        [XmlArray("cached_timed_offers")] public TimedOffer[] CachedTimedOffers;

        [XmlArray("auto_offers")] public IndividualOffersCollection[] CachedAutoOfferLists;

        [XmlArray("cached_subscriptions")] public Subscription[] CachedSubscriptions;

        [XmlArray("expired_offers")] public Offer[] ExpiredOffers;

        /// <summary>
        /// Writes a new instance in which only the bought, looked, active auto and expired arrays
        /// are set, all empty. The other arrays stay null, so XmlSerializer writes no elements for
        /// them.
        /// </summary>
        protected static void NewTestCollections(string path)
        {
            var newOffer = new CurrentUserOffers();
            newOffer.BuyedOffers = new Offer[0];
            newOffer.LookedOffers = new Offer[0];
            newOffer.ActiveAutoOffers = new AutoOffer[0];
            newOffer.ExpiredOffers = new Offer[0];

            var xmlSerializer = new XmlSerializer(typeof(CurrentUserOffers), new XmlRootAttribute("current_user_offers"));
            TextWriter sw = new StreamWriter(path, false);
            xmlSerializer.Serialize(sw, newOffer);
            sw.Close();
        }

        public static CurrentUserOffers LoadFromPersistentData(string path)
        {
            var xmlSerializer = new XmlSerializer(typeof(CurrentUserOffers), new XmlRootAttribute("current_user_offers"));

            // Creates the directory given by path if it is missing. After this, path is replaced
            // by the file path that CheckCurrentAndOld returns through its out parameter.
            DirectoryInfo dataDir = new DirectoryInfo(path);
            if (!dataDir.Exists)
            {
                dataDir.Create();
            }
            // When the helper finds no usable current or old file, an empty file is created at the
            // returned path so the deserialization below has something to read.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/currentOffers", out path, xmlSerializer))
            {
                NewTestCollections(path);
            }
            var reader = System.Xml.XmlReader.Create(path);
            var res = xmlSerializer.Deserialize(reader) as CurrentUserOffers;
            reader.Close();
            return res;
        }

        /// <summary>
        /// Returns true when the stored version is lower than the collection's, for example 2
        /// against 3. Equal or higher versions return false.
        /// </summary>
        public static bool CheckVersion(CurrentUserOffers crof, OffersCollections of)
        {
            return crof.Version < of.Version;
        }

        /// <summary>
        /// Saves through the helper under the same file name that LoadFromPersistentData reads,
        /// keeping a backup copy.
        /// </summary>
        public static void SaveCurrentUserOffers(CurrentUserOffers offers)
        {
            LoadSaveHelper.SaveWithBackup("current_user_offers", offers, "data/currentOffers");
        }

        /// <summary>
        /// Deletes both the main file and its Old backup, which are the two files the loader
        /// checks.
        /// </summary>
        public static void DeleteCurrentOffers()
        {
            FileInfo fi = new FileInfo(Application.persistentDataPath + "/" + "data/currentOffers" + ".xml");
            if (fi.Exists)
            {
                fi.Delete();
            }
            fi = new FileInfo(Application.persistentDataPath + "/" + "data/currentOffersOld" + ".xml");
            if (fi.Exists)
            {
                fi.Delete();
            }
        }

        /// <summary>
        /// Gathers the cached timed offers, then the cached subscriptions, then the individual
        /// offers of each cached auto offer list into one list. Union drops entries that compare
        /// equal. Find returns the first offer whose Name matches, or null if none does. All three
        /// cached arrays, and each list's IndividualAutoOffers, must be non-null, because they are
        /// enumerated without checks.
        /// </summary>
        public Offer GetOffer(string name)
        {
            var list = new List<Offer>();
            foreach (var item in CachedTimedOffers)
            {
                list.Add(item);
            }

            var temp = list;
            var charges = new List<Offer>();
            
            foreach(var item in CachedSubscriptions)
                charges.Add(item);

            temp = temp.Union(charges).ToList();

            foreach (var item in CachedAutoOfferLists)
            {
                var adds = new List<Offer>();
                foreach (var i in item.IndividualAutoOffers)
                    adds.Add(i);
                temp = temp.Union(adds).ToList();
            }

            return temp.Find(item => item.Name == name);
        }
    }
}
