/*
 * Maps the quest incident configuration to XML: two thresholds and an array of incident lists
 * under the root element incindent_collections. LoadFromTextAsset reads that XML from a Resources
 * text asset into this object graph. NewTestCollections builds a sample with one list and one
 * incident in code and writes it in the same format under the persistent data path.
 */
namespace Survival.Obritra {
	using UnityEngine;
	using System.Xml.Serialization;
	using System.IO;
	using System;
	using System.Collections.Generic;

	[XmlTypeAttribute("incindent_collections")]
	public class ObritraConfigCollection {
		[XmlElementAttribute("attention_time")]
		public float AttentionTime;
		[XmlElementAttribute("critical_time")]
		public float CriticalTime;
		/// <summary>
		/// XmlElement on an array writes each list as a repeated incindent_lists element directly
		/// under the root, with no wrapping element.
		/// </summary>
		[XmlElementAttribute("incindent_lists")]
		public ObritraList[] Incindents;

		private static void NewTestCollections(string path) {
			// The sample has one list holding one incident, with one aftermath, one complete
			// condition with a Destruction, and one start condition with a Get and a Destruction;
			// both thresholds stay at 0.
			ObritraConfigCollection collections = new ObritraConfigCollection {
				Incindents = new ObritraList[] {
					new ObritraList {
						Name = "List1",
						DownTimeMin = 300,
						DownTimeMax = 600,
						Incindents = new Obritra[] {
							new Obritra {
								Aftermaths = new List<Aftermath> {
									new Aftermath {
										Items = new List<ShopTemplateActionsItems> {
											new ShopTemplateActionsItems {
											  amount = 3,
											  name = "StoneAxe"
											}
										},
										Ui = IncindentAfterMathUI.Standart,
									}
								},
								Completes = new List<Condition> {
									new Condition {
										Alloted = false,
										Choice = 0,
										Actions = new List<Action> {
											new Destruction {
												Amount = 5,
												Coords = new RectCoords() {
													AX = -100f,
													AY = 500f,
													BX = -900f,
													BY = 1700f
												},
												Cost = 500,
												CurrencySkip = Currency.GOLD,
												Icon = "StoneAxe",
												Switch = SkipSwitch.constant,
												MaxAmount = 200,
												Text = "UOOOOO",
												Whats = new ActionEntityWhat[] {
													new ActionEntityWhatDino {
														Name = "Stego"
													}
												},
												Weight = 1
											},
											
										}
									}
								},
								Starts = new List<Condition> {
									new Condition {
										Alloted = false,
										Choice = 0,
										Actions = new List<Action>
										{
											new Get {
												Accumulate = false,
												Amount = 2,
												Coords = new RectCoords() {
													AX = 200f,
													AY = -300f,
													BX = 400f,
													BY = 700f
												}, 
												Froms = new ActionEntityWhereFrom[]
												{
													new ActionEntityWhereFromDino
													{
														Name = "Stego"
													}
												},
												TakeAway = false,
												Whats = new ActionEntityWhat[]
												{
													new ActionEntityWhatItem
													{
														Name = "Axe"
													}
												},
												Withs = new ActionEntityWhereWith[]
												{
													new ActionEntityWhereWithInstrument
													{
														Name = "Axe"
													}
												}
											},
											new Destruction {
												Amount = 10,
												Coords = new RectCoords {
													AX = 19,
													AY = -100,
													BX = 27,
													BY = -94
												},
												Whats = new ActionEntityWhat[]
												{
													new ActionEntityWhatItem { }
												}
											}
										}
									}
								},
								Name = "TestInc",
								Quest = new Quest {
									Properties = new QuestProperties
									{
										Description = "Desc",
										Icon = "IconAdr"
									}
								},
								Properties = new ObritraProperties {
									Repeats = new ObritraRepeatProperties {
										Cost = 5,
										Count = 2,
										Currency = Currency.GOLD,
										Ratio = 1.5f,
										Repeats = 2
									},
									Timer = new ObritraTimerProperties {
										Cost = 5,
										Count = 2,
										Currency = Currency.CRYSTAL_EGG,
										Ratio = 2.5f,
										Timer = 600f
									},
								},
								Weight = 1
							}
						}
					}
				}
			};


			// The explicit XmlRootAttribute sets the root element name, which XmlType does not, so
			// both reading and writing pass it.
			XmlSerializer sw2 = new XmlSerializer(typeof(ObritraConfigCollection), new XmlRootAttribute("incindent_collections"));

			// The directory is persistentDataPath followed by "sdata" and the file is
			// persistentDataPath followed by "s" and path, so a path starting with "data/" writes
			// inside that directory.
			DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "sdata");
			if (!dir.Exists)
				dir.Create();

			// Append false overwrites any existing file.
			StreamWriter writer = new StreamWriter(Application.persistentDataPath + "s" + path, false);
			sw2.Serialize(writer, collections);
			writer.Close();
		}

		public static ObritraConfigCollection LoadFromTextAsset(string path) {
			// path is a Resources path without extension; a missing asset gives null, and
			// textAsset.text then throws a NullReferenceException.
			TextAsset textAsset = Resources.Load<TextAsset>(path);
			StringReader reader = new StringReader(textAsset.text);
			XmlSerializer sw1 = new XmlSerializer(typeof(ObritraConfigCollection), new XmlRootAttribute("incindent_collections"));
			// Deserialize throws an InvalidOperationException when the XML is malformed or its
			// root is not incindent_collections.
			ObritraConfigCollection obj = sw1.Deserialize(reader) as ObritraConfigCollection;
			return obj;
		}
	}

}
