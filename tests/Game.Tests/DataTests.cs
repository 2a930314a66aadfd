using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
	// the levels the world map links, and SakuraValley, the still scene of the Artwork script
	public static IEnumerable<object[]> Levels() {
		foreach (MAP_ID id in new MAP_ID[] { MAP_ID.SPACE_SHIP, MAP_ID.GRASSLAND, MAP_ID.STONE_VILLAGE, MAP_ID.SAKURA_VALLEY }) {
			yield return new object[] { id };
		}
	}

	[Theory]
	[MemberData(nameof(Levels))]
	public void TilesAndMapLoadThroughBlockLevel(MAP_ID id)
	{
		StringWriter log = Play.StartLevel(id);
		Play.Run(0.5f);

		XmlDocument map = new XmlDocument();
		map.Load(Path.Combine(Engine.ResourcesPath, "Maps", LevelInfo.GetLevelInfo(id).name + ".tmx"));
		Assert.Equal(int.Parse(map.DocumentElement.GetAttribute("width")), BlockLevel.grid.GetLength(0));
		Assert.Equal(int.Parse(map.DocumentElement.GetAttribute("height")), BlockLevel.grid.GetLength(1));
		Assert.Contains(GunUtils.I.guns, g => g.isPlayer);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void BothLanguagesHoldEveryKeyTheCodeAsksFor()
	{
		StringWriter log = Play.Start(null);
		string src = Path.GetDirectoryName(Engine.ResourcesPath);
		List<string> keys = new List<string>();
		foreach (string file in Directory.GetFiles(src, "*.cs")) {
			foreach (Match m in Regex.Matches(File.ReadAllText(file), @"(?:Msg|ComputerSays)\(""([^""]*)""(\s*\+)?")) {
				if (m.Groups[2].Success) {
					// the keys built from a hit count (GrassLand's gundian taunts) run from 1 to 3
					for (int n = 1; n <= 3; n++) {
						keys.Add(m.Groups[1].Value + n);
					}
				} else {
					keys.Add(m.Groups[1].Value);
				}
			}
		}
		Assert.Contains("baselevel.1.computer.gundianhit_3", keys);
		Assert.Contains("PLAY", keys);

		// Msg gives a missing key back as itself, and English menu words are their own keys, so the
		// check asks the loaded table
		Dictionary<string, string> dict = (Dictionary<string, string>)typeof(MsgUtils)
			.GetField("dict", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MsgUtils.I);
		List<string> missing = new List<string>();
		foreach (MsgUtils.Language lang in Enum.GetValues(typeof(MsgUtils.Language))) {
			MsgUtils.I.LoadLanguage(lang);
			foreach (string key in keys) {
				if (!dict.ContainsKey(key)) {
					missing.Add(lang + ": " + key);
				}
			}
		}
		MsgUtils.I.LoadLanguage(MsgUtils.Language.english);
		Assert.Empty(missing);
		Assert.DoesNotContain("exception", log.ToString());
	}
}
