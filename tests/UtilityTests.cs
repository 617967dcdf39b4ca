/*
 * Direct checks of the colour, text-wrapping, PlayerPrefs-vector and XML helpers in Utilities and
 * XmlFileManager, comparing each return value with a literal. The constructor clears the world
 * before every test, since xUnit creates a fresh instance per test.
 */
using System.Xml.Linq;
using AltaNix;
using UnityEngine;
using Xunit;

public class UtilityTests
{
	public UtilityTests()
	{
		GameWorld.Clear();
	}

	[Fact]
	public void HexToColorReadsSixAndEightDigitsAndBadTextGivesWhite()
	{
		// Both "#" and "0x" prefixes are read; six digits give alpha 255, eight digits take alpha
		// from the last pair.
		Color32 orange = Utilities.hexToColor("#FF8000");
		Assert.Equal(new byte[] { 255, 128, 0, 255 }, new[] { orange.r, orange.g, orange.b, orange.a });
		Color32 seeThrough = Utilities.hexToColor("0x00FF0080");
		Assert.Equal(new byte[] { 0, 255, 0, 128 }, new[] { seeThrough.r, seeThrough.g, seeThrough.b, seeThrough.a });
		// Too few digits and non-hex text both fall back to white.
		Assert.Equal(Color.white, Utilities.ParseColor("#12"));
		Assert.Equal(Color.white, Utilities.ParseColor("GGHHII"));
	}

	[Fact]
	public void UtilitiesWrapTextKeepsWordsWhole()
	{
		// Each word keeps a trailing space, and "\r\n" goes before a word that would pass the
		// width. A word longer than the width stays whole.
		Assert.Equal("one two \r\nthree ", Utilities.WrapText("one two three", 8));
		Assert.Equal("extraordinary ", Utilities.WrapText("extraordinary", 4));
	}

	[Fact]
	public void PlayerPrefsVectorRoundTripsAndUnsetKeyIsZero()
	{
		Utilities.PlayerPrefsSetVector3("pos", new Vector3(1.5f, -2f, 3f));
		Assert.Equal(new Vector3(1.5f, -2f, 3f), Utilities.PlayerPrefsGetVector3("pos"));
		// Each component is stored as its own float, Y under the key plus "-VectorY"; an unset key
		// reads back as zero.
		Assert.Equal(-2f, PlayerPrefs.GetFloat("pos-VectorY"));
		Assert.Equal(Vector3.zero, Utilities.PlayerPrefsGetVector3("never"));
	}

	[Fact]
	public void GetVector3FromNodeParsesThreeNumbersElseZero()
	{
		Assert.Equal(new Vector3(1f, 2f, 3f), XmlFileManager.GetVector3FromNode(new XElement("p", "1 2 3")));
		Assert.Equal(Vector3.zero, XmlFileManager.GetVector3FromNode(new XElement("p", "1 2")));
		// The double space makes an empty token, so this string is rejected like the two-number
		// one.
		Assert.Equal(Vector3.zero, XmlFileManager.GetVector3FromNode(new XElement("p", "1  2 3")));
	}

	[Fact]
	public void GetNodeCountCountsOnlyTheNamedNodes()
	{
		var doc = XDocument.Parse("<tips><tip>Brake early</tip><note>x</note><tip>Honk</tip></tips>");
		int count = XmlFileManager.GetNodeCount(doc, "", "tip");
		Assert.Equal(2, count);
		// Index count - 1 is the last tip, "Honk"; StartsWith tolerates trailing text.
		Assert.StartsWith("Honk", XmlFileManager.GetNodeAsString(doc, "", "tip", count - 1));
	}

	[Fact]
	public void XmlWrapTextEndsEveryLineWithSpaceAndNewLine()
	{
		string nl = System.Environment.NewLine;
		// Unlike Utilities.WrapText, this one ends every line with Environment.NewLine and begins
		// with one when the first word exceeds the width.
		Assert.Equal("one two " + nl + "three " + nl, XmlFileManager.WrapText("one two three", 8));
		Assert.Equal(nl + "extraordinary " + nl, XmlFileManager.WrapText("extraordinary", 4));
	}
}
