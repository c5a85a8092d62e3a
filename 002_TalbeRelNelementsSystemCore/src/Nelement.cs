/*
 * Builds a tree of named nodes in which each node keeps its children in numbered, named slots,
 * prints the tree as indented text, and saves it to or loads it from XML. Creating a child with
 * the parent constructor links it into a slot, takes a fresh ID from the root, and pushes the new
 * tree-wide node count through every node, down to children and up to the root. The helper tool
 * supplies the slot names, stored at each slot's index, and the tokens that stand in for
 * characters XML names cannot hold. SaveToXml encodes names through WriteNelementIntoXml, and
 * LoadFromXml clears the slots and rebuilds the children through ReadNelementFromXmlNode, which
 * decodes them.
 */
using System.Xml;
using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;

namespace TalbeRel.NelementsSystem.Core
{
	/// <summary>
	/// Shared naming data: a slot-name table indexed by enum value, and the tokens that
	/// WriteNelementIntoXml puts into names and ReadNelementFromXmlNode turns back.
	/// </summary>
	public class NelementsConstructionHelperTool 
	{
		/// <summary>
		/// Holds totalNumberOfStructures + 1 entries so that index 89 is valid; only indices equal
		/// to an enum value hold a name, e.g. index 1 holds "types" and index 4 stays null.
		/// </summary>
		public ArrayList nelementStructureNames;
		public string EmptySpaceToken = "-MxM-";
		public string SlashToken = "-SxS-";
		public string EmailAtToken = "-ATxAT-";
		/// <summary>
		/// Prefixed rather than substituted, because an XML element name may not begin with a
		/// digit; on load it is removed wherever it appears.
		/// </summary>
		public string TokenForNamesThatStartWithADigit = "DxTxTxD";
		public string OpenParanthesisToken = "PxTxTxP";
		public string CloseParanthesisToken = "CPxTxTxCP";
		public string ApostropheToken = "APxTxTxAP";
		public string CommaToken = "COMMAxCOMMA";
		public string AmpersandToken = "AMPERSANDxAMPERSAND";
		public string ColonToken = "COLONxCOLON";

		public NelementsConstructionHelperTool()
		{
			nelementStructureNames = new ArrayList();
			for (int i = 0; i <= (int)NelementStructures.totalNumberOfStructures; i++)
				nelementStructureNames.Add(null);
			
			// RemoveAt followed by Insert at the same index replaces the null placeholder without
			// shifting later entries, so each name stays at its enum's integer position.
			foreach (NelementStructures structureNumber in System.Enum.GetValues(typeof(NelementStructures)))
			{
				nelementStructureNames.RemoveAt((int)structureNumber);
				nelementStructureNames.Insert((int)structureNumber, System.Enum.GetName(typeof(NelementStructures), structureNumber));
			}
		} // public NelementsConstructionHelperTool()
	} // public class NelementsConstructionHelperTool 

	public class Nelement
	{
		public int nelementID;
		public string nelementName;
		public ArrayList structures;
		public Nelement originalParentReference;
		/// <summary>
		/// Tree-wide node count, copied into every node by the Update methods rather than counted
		/// per subtree.
		/// </summary>
		public int totalNumberOfNelements = 0;
		/// <summary>
		/// Counts only direct children; WriteNelementIntoXml writes a node with zero as a plain
		/// leaf element.
		/// </summary>
		public int numberOfChildNelements;
		private int lastGivenNelementID = 1; // kept up to date in the root only

		private NelementsConstructionHelperTool helperTool;
		/// <summary>
		/// True while a node is sending the count to its parent, so that the parent, when it walks
		/// its children, does not walk this node's subtree a second time.
		/// </summary>
		public bool childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle;
		
		public Nelement(string name)
		{
			// A root starts as a tree of one, so its count and ID are both 1.
			totalNumberOfNelements = 1; 
			this.nelementID = totalNumberOfNelements;
			this.nelementName = name;
			AttachNelementStructuresForConstructionOfNelement();
			helperTool = new NelementsConstructionHelperTool();
			numberOfChildNelements = 0;
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = false;
		} // constructor Nelement 1

		public Nelement(string name, Nelement parentNelement, int parentNelementStructure)
		{
			this.originalParentReference = parentNelement;
			this.nelementName = name;
			AttachNelementStructuresForConstructionOfNelement();
			helperTool = new NelementsConstructionHelperTool();        
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = false;
			// parentNelementStructure must index the parent's 90-entry slot list; -1 or a value
			// above 89 makes the ArrayList indexer throw.
			parentNelement.LinkToNelement(this, parentNelementStructure);
			// LinkToNelement has already raised the parent's count, so the new node copies the
			// updated total.
			this.totalNumberOfNelements = parentNelement.totalNumberOfNelements;
			// IDs come from the root, which hands out the next one and never gives an ID twice,
			// also after a deletion. For example, a root has ID 1 and its first child gets ID 2.
			Nelement rootNelement = parentNelement;
			while (rootNelement.originalParentReference != null)
				rootNelement = rootNelement.originalParentReference;
			this.nelementID = ++rootNelement.lastGivenNelementID;
		} // constructor Nelement 2
		
		private void AttachNelementStructuresForConstructionOfNelement()
		{
			this.structures = new ArrayList();
			// Each enum value gets its own empty list at its integer index and the other indices
			// stay null, which is why every walk over structures skips nulls.
			for (int i = 0; i <= (int)NelementStructures.totalNumberOfStructures; i++)
				structures.Add(null);

			foreach (NelementStructures structureReference in System.Enum.GetValues(typeof(NelementStructures)))
			{
				structures.RemoveAt((int)structureReference);
				structures.Insert((int)structureReference, new ArrayList());
			}
		} // AttachNelementStructuresForConstructionOfNelement

		public void ClearNelementContents()
		{
			// Empties the child lists but keeps the slot layout, so later LinkToNelement calls
			// still find a list at each enum index.
			foreach (var structure in this.structures)
			{
				if (structure != null)
				{
					((ArrayList)structure).Clear();
				}
			} // foreach
		} // ClearNelementContents

		/// <summary>
		/// DeleteThisNelement calls this with parentReference set to the node itself; after the
		/// downward pass the node calls the other overload on itself, which skips the children
		/// because the flag is still true and then climbs toward the root.
		/// </summary>
		public void UpdateTotalNumberOfNelementsCountAndInformAllNelements(Nelement parentReference, int latestCount, bool parentShouldBeUpdated)
		{
			totalNumberOfNelements = latestCount;
			//then update all childnodes
			if (childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle == false)
			{
				foreach (var structure in this.structures)
				{
					if (structure != null)
					{
						foreach (Nelement childNelement in ((ArrayList)structure))
						{
							childNelement.UpdateTotalNumberOfNelementsCountAndInformAllNelements(latestCount, false); //children should not update parent again!!
						} // foreach
					}
				} // foreach
			} // if
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = true;
			if (parentReference != null)
			{
				if (parentShouldBeUpdated == true)
					parentReference.UpdateTotalNumberOfNelementsCountAndInformAllNelements(latestCount, true);
			} // if
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = false;
		} // UpdateTotalNumberOfNelementsCountAndInformAllNelements - 1


		/// <summary>
		/// Sets the count, pushes it down every child subtree with parentShouldBeUpdated false,
		/// then climbs if asked. E.g. linking under child C of root R: C updates its children, sets
		/// its flag and calls R; R updates C without re-walking C's children, updates its other
		/// children, and stops because R has no parent.
		/// </summary>
		public void UpdateTotalNumberOfNelementsCountAndInformAllNelements(int latestCount, bool parentShouldBeUpdated)
		{
			totalNumberOfNelements = latestCount;
			//then update all childnodes
			if (childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle == false)
			{
				foreach (var structure in this.structures)
				{
					if (structure != null)
					{
						foreach (Nelement childNelement in ((ArrayList)structure))
						{
							childNelement.UpdateTotalNumberOfNelementsCountAndInformAllNelements(latestCount, false); //children should not update parent again!!
						} // foreach
					}
				} // foreach
			} // if
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = true;
			if (originalParentReference != null)
			{
				if (parentShouldBeUpdated == true)
					originalParentReference.UpdateTotalNumberOfNelementsCountAndInformAllNelements(latestCount, true);
			} // if
			childrenUpdatedWithLatestTotalNelementsCountInCurrentUpdateCycle = false;
		} // UpdateTotalNumberOfNelementsCountAndInformAllNelements - 2

		public void LinkToNelement(Nelement nelementToBeLinked, int nelementStructureToBeLinkedTo)
		{
			// For an enum-value index the slot already holds a list, so the child is appended to
			// it.
			ArrayList nelementStructure = (ArrayList)this.structures[nelementStructureToBeLinkedTo];
			if (nelementStructure != null)
			{
				nelementStructure.Add(nelementToBeLinked);
			}
			else
			{
				nelementStructure = new ArrayList();
				nelementStructure.Add(nelementToBeLinked);
			}
			// The new count is this node's total plus one and reaches the just-added child as
			// well; e.g. a lone root at 1 and its new child both end at 2.
			numberOfChildNelements++;
			UpdateTotalNumberOfNelementsCountAndInformAllNelements(totalNumberOfNelements + 1, true);
		}

		public void DeleteThisNelement(Nelement parentNelementToBeDeletedFrom, int parentStructureToBeDeletedFrom)
		{
			ArrayList parentStructure = (ArrayList)parentNelementToBeDeletedFrom.structures[parentStructureToBeDeletedFrom];
			// Finds the node by nelementID, which the root keeps unique; if the node is not in
			// that slot the index is -1 and RemoveAt throws.
			int indexOfChildNelementToBeDeleted = GetIndexOfNelementWithinParentStructure(this, parentStructure);
			parentStructure.RemoveAt(indexOfChildNelementToBeDeleted);
			parentNelementToBeDeletedFrom.numberOfChildNelements--;
			// The removed node is already out of the list, so it keeps its old count while the
			// parent, its remaining children and its ancestors get the new one.
			parentNelementToBeDeletedFrom.UpdateTotalNumberOfNelementsCountAndInformAllNelements(parentNelementToBeDeletedFrom, totalNumberOfNelements-1, true);
		}

		public int GetIndexOfNelementWithinParentStructure(Nelement nelementToBeSearchedFor, ArrayList parentStructure)
		{
			// Returns the first position whose ID matches; an empty list gives -1.
			for (int i = 0; i < parentStructure.Count; i++)
			{
				Nelement currentlyReadNelement = (Nelement)parentStructure[i];
				if (currentlyReadNelement.nelementID == nelementToBeSearchedFor.nelementID)
					return i;
			}
			// Above loop finished without finding ANY nelement, 
			return -1;
		} //GetIndexOfNelementWithinParentStructure

		public override string ToString()
		{
			return NelementsStringGenerator(1);
		}

		/// <summary>
		/// For root A with child B in slot 1 this returns "A\n  .1. types\n\t1 B\n": slot headers
		/// get numberOfIndents - 1 tabs, children one more, and children are numbered from 1 within
		/// each slot.
		/// </summary>
		private string NelementsStringGenerator(int numberOfIndents) // indentation is applied only for display purpose, and has nothing to do with representing family-tree structure or children generations
		{
			string myEntireRelative = this.nelementName + "\n";
			int structureIndex = 0;
			foreach (var structure in this.structures)
			{
				if (structure != null)
				{
					if (((ArrayList)structure).Count > 0)
					{
						string indentStr = "";
						for (int i = 0; i < numberOfIndents - 1; i++)
							indentStr = indentStr + "\t";
						myEntireRelative = myEntireRelative + indentStr + "  ." + structureIndex + ". " + ((string)helperTool.nelementStructureNames[structureIndex]) + "\n";
						int generationIndex = 0;
						foreach (Nelement childNelement in ((ArrayList)structure))
						{
							generationIndex++;
							myEntireRelative = myEntireRelative + indentStr + "\t" + generationIndex + " " + childNelement.NelementsStringGenerator(numberOfIndents + 1); // the immidiate child gets one extra indentation
						}
					}
				}
				structureIndex++;
			}
			return myEntireRelative;
		}

		
		
		// Xml Code
		
		private void WriteNelementIntoXml(Nelement nelementToBeWritten, XmlTextWriter xmlWriter)
		{
			// A node is written as an element named by its encoded name, holding one element per
			// non-empty slot named after that slot; childless children become nN elements whose
			// text is the name, and children with children recurse. The name must be non-empty
			// because its first character is read.
			string elementName = nelementToBeWritten.nelementName;
			if (Char.IsDigit(elementName[0]) == true)
				elementName = elementName.Insert(0, helperTool.TokenForNamesThatStartWithADigit);
			// Example: "2 a/b" gets the digit prefix and then the token swaps, becoming
			// "DxTxTxD2-MxM-a-SxS-b".
			xmlWriter.WriteStartElement("", elementName.Replace(" ", helperTool.EmptySpaceToken).Replace("/", helperTool.SlashToken).Replace("@", helperTool.EmailAtToken).Replace("(", helperTool.OpenParanthesisToken).Replace(")", helperTool.CloseParanthesisToken).Replace("'", helperTool.ApostropheToken).Replace(",", helperTool.CommaToken).Replace("&", helperTool.AmpersandToken).Replace(":", helperTool.ColonToken), "");
			int structureIndex = 0;
			foreach (var structure in nelementToBeWritten.structures)
			{
				if (structure != null)
				{
					if (((ArrayList)structure).Count > 0)
					{
						xmlWriter.WriteStartElement("", (string)helperTool.nelementStructureNames[structureIndex], "");
						// Counts every child in the slot, so a nested child uses up a number: leaf
						// X, parent Y and leaf Z are written as n1 X, a Y element, then n3 Z.
						int generationIndex = 0;
						foreach (Nelement childNelement in ((ArrayList)structure))
						{
							if (childNelement.numberOfChildNelements == 0) // if it is a child-less nelement, just write it and move on to the next, rather than calling this method recursively
							{
								xmlWriter.WriteStartElement("", "n" + (++generationIndex), "");
								// The writer escapes element text, so leaf names need no token
								// encoding.
								xmlWriter.WriteString(childNelement.nelementName);
								xmlWriter.WriteEndElement();
							}
							else {
								WriteNelementIntoXml(childNelement, xmlWriter);
								generationIndex++;
							}
						} // foreach
						xmlWriter.WriteEndElement();
					}
				}
				structureIndex++;
			}
			xmlWriter.WriteEndElement();    // This method is recursive - it starts closing one Element only at the end of calling this method for all children of the Element.
		} // WriteNelementIntoXml



		public void SaveToXml()
		{
			// Writes nelementName + ".xml" relative to the current directory, and a null encoding
			// gives UTF-8. The writer is created outside the try, so a failure to open the file
			// reaches the caller.
			XmlTextWriter xmlWriter = new XmlTextWriter(this.nelementName + ".xml", null);
			try
			{
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 6;
				xmlWriter.Namespaces = false;
				xmlWriter.WriteStartDocument();
				WriteNelementIntoXml(this, xmlWriter);
				xmlWriter.Flush();
			}
			catch (Exception e)
			{
				// Errors while writing are printed, not rethrown, and the finally block still
				// closes the writer.
				Console.WriteLine("Exception: " + e.ToString());
			} // try catch
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				} // if
			} // finally
		} // SaveToXml



		public int GetNelementStructureNumberFromName(string structureName)
		{
			// Compares the whole name, case-sensitively, against the helper table, so a tag such
			// as "n1" or an unknown one gives -1.
			int structureIndex = -1; // negative number returned, if given structure string is not found.
			int currentIndex = 0;
			foreach (var structure in helperTool.nelementStructureNames)
			{
				if (structure != null)
				{
					if (((string)structure).Equals(structureName) == true)
						structureIndex = currentIndex;
				} // if
				currentIndex++;
			} // foreach
		 return structureIndex;
		} // GetNelementStructureNumberFromName


		public void ReadNelementFromXmlNode(XmlNode xmlNodeToBeReadFrom,Nelement parentNelement, int parentStructureNo)
		{
			Nelement newNelement;
			// Handles the three shapes WriteNelementIntoXml produces: an element whose first child
			// is not text is a node with children, an element with text is a leaf named by that
			// text, and an element with no children becomes a node named by its empty InnerXml.
			if (xmlNodeToBeReadFrom.HasChildNodes == true)
			{
				if (xmlNodeToBeReadFrom.ChildNodes[0].NodeType != XmlNodeType.Text)
				{
					// Decoding reverses the token swaps and strips the digit prefix, e.g.
					// "DxTxTxD2-MxM-a" becomes "2 a". The node is linked before its children are
					// read, because they link to it and find the root through it.
					newNelement = new Nelement(xmlNodeToBeReadFrom.Name.Replace(helperTool.EmptySpaceToken, " ").Replace(helperTool.SlashToken, "/").Replace(helperTool.EmailAtToken, "@").Replace(helperTool.TokenForNamesThatStartWithADigit,"").Replace(helperTool.OpenParanthesisToken, "(").Replace(helperTool.CloseParanthesisToken, ")").Replace(helperTool.ApostropheToken, "'").Replace(helperTool.CommaToken,",").Replace(helperTool.AmpersandToken,"&").Replace(helperTool.ColonToken,":"), parentNelement, parentStructureNo);                    
					foreach (XmlNode childXmlNode in xmlNodeToBeReadFrom)
					{
						// Each child here is a slot element; its own children are that slot's
						// nodes and are read into newNelement under this slot number.
						int nelementStructurenumber = GetNelementStructureNumberFromName(childXmlNode.Name);
						foreach (XmlNode childInChildXmlNode in childXmlNode)
							ReadNelementFromXmlNode(childInChildXmlNode, newNelement, nelementStructurenumber);
					}					
				} // if
				else
					newNelement = new Nelement(xmlNodeToBeReadFrom.InnerText, parentNelement, parentStructureNo);
			} // if(HasChildNodes == true)
			else
				newNelement = new Nelement(xmlNodeToBeReadFrom.InnerXml, parentNelement, parentStructureNo);
		} // ReadNelementFromXmlNode


		public void LoadFromXml(string filename)
		{
			// Clears the existing children first, so nodes from the file go into empty slots
			// instead of being merged with old ones.
			this.ClearNelementContents();

			XmlDocument doc = new XmlDocument();
			// With no resolver, DTDs and external entities named in the file are not fetched.
			doc.XmlResolver = null;
			try
			{
				doc.Load(filename);
			}
			catch (FileNotFoundException)
			{
				Console.WriteLine("Data file wasn't found so creating it...");
				// If the file is missing, the now empty tree is saved under nelementName + ".xml",
				// which need not match filename, and nothing is read.
				this.SaveToXml();
				return;
			} // try catch

			// The document element stands for this node and its name is not checked; only its slot
			// elements and their contents are read.
			XmlNode root = doc.DocumentElement;
			if (root.HasChildNodes == true)
			{
				foreach (XmlNode childXmlNode in root)
				{
					int structure = GetNelementStructureNumberFromName(childXmlNode.Name);
					foreach (XmlNode childInChildXmlNode in childXmlNode)
						ReadNelementFromXmlNode(childInChildXmlNode, this, structure);
				}
			} // if
		} // LoadFromXml
	} // public class Nelement

	/// <summary>
	/// The values are slot indices into 90-entry lists and are not contiguous, so the indices
	/// between them stay null; totalNumberOfStructures sets that size and also gets a slot and a
	/// name of its own.
	/// </summary>
	public enum NelementStructures
	{
		types = 1,
		input = 2,
		properties = 3,
		inside = 7,
		purpose = 10,
		identification = 12,
		members = 21,
		behavior = 25,
		units = 32,
		examples = 34,
		relations = 36,
		body = 54,
		crown = 57,
		totalNumberOfStructures = 89 
	}
} // namespace TalbeRel.NelementsSystem.Core
