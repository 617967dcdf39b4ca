/*
 * Reads XML from Resources TextAssets and pulls element text through both XmlDocument and LINQ to
 * XML. GetNodeAsString fetches an element's text and wraps it at WrapTextLength. Vectors travel as
 * three space-separated numbers, parsed from XElement or XmlNode and written into a new XmlNode.
 * All members are static, so no instance state is involved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System;
using UnityEngine;

public class XmlFileManager : MonoBehaviour {
		
	const int WrapTextLength = 65;//65 testing for narrator menu
	
	static public XmlDocument LoadXmlResource(string filename) {
		
		TextAsset textAsset = Resources.Load(filename) as TextAsset;
		
		if(textAsset == null){
			Debug.LogError("ERROR: XmlFileManager:LoadFile file '" + filename + "' not found.");
			return null;
		}
		
		XmlDocument xmlDoc = new XmlDocument();  
		// A null resolver keeps the document from loading external resources such as referenced
		// DTDs or entities.
		xmlDoc.XmlResolver = null;

		xmlDoc.LoadXml(textAsset.text);

		return xmlDoc;
	}
	
	static public int GetNodeCount(XDocument xmldoc, string prefix, string nodeName) {
		
		// The concatenated string becomes an XName, so a prefix written as "{namespace}" selects
		// elements in that namespace.
		IEnumerable<XElement> descendants = xmldoc.Descendants(prefix + nodeName);
		
		return descendants.Count();
	}
	
	static public string GetNodeAsString(XDocument xmldoc, string prefix, string nodeName, int nodeIndex = 0) {
		
		IEnumerable<XElement> descendants = xmldoc.Descendants(prefix + nodeName);
		
		string wrappedDescription;
		// ElementAt throws when nodeIndex is negative or not less than the count GetNodeCount
		// reports for the same name.
		wrappedDescription = descendants.ElementAt(nodeIndex).Value;
		wrappedDescription = WrapText(wrappedDescription, XmlFileManager.WrapTextLength);//break long lines
		
		return wrappedDescription;
		
	}
	
	/// <summary>
	/// Unlike Utilities.WrapText, every line, including the last, ends with Environment.NewLine.
	/// With maxLength 10, "one two three" becomes "one two " and "three ", because "one two three"
	/// has length 13.
	/// </summary>
	static public string WrapText( string sentence, int maxLength = 10 ) {
	  string[] words = sentence.Split(' ');
	  StringBuilder newSentence = new StringBuilder( );
	
	  string currentLine = "";
	  foreach(string word in words) {
	    if((currentLine + word).Length > maxLength) {
	      //append line
	      newSentence.AppendLine(currentLine);
	      currentLine = "";
	    }
	    currentLine += string.Format("{0} ", word);
	  }
	
	  if(currentLine.Length > 0) {
	    newSentence.AppendLine(currentLine);
	  }
	
	  return newSentence.ToString( );
	}
	
	static public Vector3 GetVector3FromNode(XElement node) {
	 	
		string[] xyz;
		// Split on single spaces means doubled spaces create empty entries and fail the count
		// check. float.Parse uses the current culture's decimal separator.
		xyz = node.Value.Split(' ');
		if(xyz.Length != 3) {
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.Value);
			return Vector3.zero;
		}
		return new Vector3(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]));
	}
	
	
	static public Vector3 GetVector3FromNode(XmlNode node) {
	 	
		string[] xyz;
		xyz = node.InnerText.Split(' ');
		if(xyz.Length != 3) {
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.InnerText);
			return Vector3.zero;
		}
		return new Vector3(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]));
	}
	
	
	static public XmlNode GetNodeFromVector3(XmlDocument xmlDoc, string nodeName, Vector3 vector) {
		
		// The element belongs to xmlDoc but is not inserted; the caller must append it. ToString
		// uses the current culture, matching the parse above.
		XmlNode vec  = xmlDoc.CreateNode("element", nodeName, "");
		vec.InnerText = "" + vector.x.ToString() + " " + vector.y.ToString() + " " + vector.z.ToString();
		return vec;
	}
	
}
