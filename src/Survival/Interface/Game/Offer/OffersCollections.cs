/*
 * XML root "offer_collections" that holds named lists of auto offers, common timed offers and
 * subscriptions. LoadFromTextAsset deserializes it from a Resources text asset. The indexer looks
 * up an auto-offer list by name. NewTestCollections builds a sample object in code and serializes
 * it to a file.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.IO;

using UnityEngine;

namespace Survival.Interface.Game.Offer
{
	[XmlType("offer_collections")]
	public class OffersCollections
	{
		[XmlAttribute("version")]
		public int Version;

		[XmlAttribute("after_start")]
		public float AfterStart;
		
		[XmlArray("auto_offers")]
		public IndividualOffersCollection[] AutoOfferLists;
		
		[XmlArray("common_date_offer")]
		public TimedOffer[] CommonDateOffers;
		
		[XmlArray("subscriptions")]
		public Subscription[] Subscriptions;

		/// <summary>
		/// Returns the first list whose Name matches, or null if there is none. ToList throws if
		/// AutoOfferLists is null.
		/// </summary>
		public IndividualOffersCollection this[string Name]
		{
			get
			{
				return AutoOfferLists.ToList().Find(x => x.Name == Name);
			}
		}

		// по идее нужен было для создания xml-файла с обновленной конфигурацией.
		
		private static void NewTestCollections(string path)
		{
			// The sample has two identical auto-offer lists and one gold-priced timed offer.
			OffersCollections test_object=new OffersCollections();

			test_object.AfterStart=700f;
			
			test_object.AutoOfferLists=new IndividualOffersCollection[2]{
				new IndividualOffersCollection{
					IndividualAutoOffers=new System.Collections.Generic.List<AutoOffer>(1){
						new AutoOffer{
							Cost=10,
							Currency=Currency.ADS,
							AdsProperty=new AdsProperty{Count=5,Delay=105324,Period=464854},
							InterfaceParams=new InterfaceParams{
								AwardsUi=AwardInterfaceType.Base,
								ImagePath="kirk",
								OfferText="#BLABLABLA"
							},
							ValuableRewards=new RewardCollection{
								Items=new ShopTemplateActionsItems[]{
									new ShopTemplateActionsItems("kirk",2),
									new ShopTemplateActionsItems("hammer",2)
								}
							},OneVision=true,
							OneBuy=true,
							OldCost=700,
							Weight=1,
							Name="Offer1"
						}
					}
				},new IndividualOffersCollection{
					IndividualAutoOffers=new System.Collections.Generic.List<AutoOffer>(1){
						new AutoOffer{
							Cost=10,
							Currency=Currency.ADS,
							AdsProperty=new AdsProperty{Count=5,Delay=105324,Period=464854},
							InterfaceParams=new InterfaceParams{
								AwardsUi=AwardInterfaceType.Base,
								ImagePath="kirk",
								OfferText="#BLABLABLA"
							},
							ValuableRewards=new RewardCollection{
								Items=new ShopTemplateActionsItems[]{
									new ShopTemplateActionsItems("kirk",2),
									new ShopTemplateActionsItems("hammer",2)
								}
							},OneVision=true,
							OneBuy=true,
							OldCost=700,
							Weight=1,
							Name="Offer1"
						}
					}
				}
			};
			
			test_object.CommonDateOffers=new TimedOffer[1]{
				new TimedOffer{
					Cost=10,
					Currency=Currency.GOLD,
					InterfaceParams=new InterfaceParams{
						AwardsUi=AwardInterfaceType.Base,
						ImagePath="kirk",
						OfferText="BLABLABLA"
					},
					ValuableRewards=new RewardCollection{
						Items=new ShopTemplateActionsItems[]{
							new ShopTemplateActionsItems{amount=2,name="kirk",Weight=3},
							new ShopTemplateActionsItems{amount=2,name="hammer",Weight=3}
						}
					},OneVision=true,
					OneBuy=true,
					OldCost=700,
					Weight=1,
					Name="Offer2"
				}
			};

			// The root name is given explicitly, the same as in LoadFromTextAsset, so the written
			// file can be read back.
			XmlSerializer s=new XmlSerializer(typeof(OffersCollections),new XmlRootAttribute("offer_collections"));

			// Paths are joined with no separator. The folder is persistentDataPath + "sdata", and
			// a path such as "data/x.xml" gives persistentDataPath + "sdata/x.xml" inside that
			// folder.
			var dirInfo=new DirectoryInfo(Application.persistentDataPath + "sdata");
			
			if(!dirInfo.Exists) {
				dirInfo.Create();
			}

			// false overwrites any existing file.
			TextWriter w=new StreamWriter(Application.persistentDataPath + "s" + path,false);
			
			s.Serialize(w,test_object);
			
			w.Close();
		}

		/// <summary>
		/// path is relative to a Resources folder and has no extension. If no asset is found,
		/// settingsText is null and reading .text throws.
		/// </summary>
		public static OffersCollections LoadFromTextAsset(string path)
		{
			TextAsset settingsText=Resources.Load<TextAsset>(path);

			// The root override must match the asset's root element, or deserialization throws.
			var s=new XmlSerializer(typeof(OffersCollections),new XmlRootAttribute("offer_collections"));

			return (OffersCollections)s.Deserialize(new StringReader(settingsText.text));
		}
	}
}
