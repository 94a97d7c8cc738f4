/*
 * Exercises XMLWrapper on small XML strings: loading, moving through the tree, reading tags,
 * contents and attributes, editing, saving and searching. Methods ending in 2 move the wrapper's
 * own current node and return whether they succeeded. Their counterparts without the 2 return a
 * wrapper for the found node, or null.
 */
using System;
using System.IO;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    public class XMLWrapperTests
    {
        /// <summary>
        /// An empty b sits between two a elements, so lookups by index and by tag give different
        /// answers.
        /// </summary>
        private const string Sample = "<r><a i=\"1\" n=\"x\">one</a><b /><a i=\"2\">two<![CDATA[c]]></a></r>";

        private static XMLWrapper Load(string xml)
        {
            XMLWrapper xmlWrapper = new XMLWrapper();
            // Asserting the load here makes a test fail at the parse rather than later.
            Assert.True(xmlWrapper.LoadXml(xml));
            return xmlWrapper;
        }

        [Fact]
        public void LoadsStringsAndFiles()
        {
            XMLWrapper xmlWrapper = new XMLWrapper();
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, Sample);

            Assert.True(xmlWrapper.LoadXmlFile(fileName));
            Assert.Equal(Sample, xmlWrapper.GetXml());
            // A failed load, from bad XML or a missing file, returns false and keeps the document
            // loaded before.
            Assert.False(xmlWrapper.LoadXml("<r><a></r>"));
            Assert.False(xmlWrapper.LoadXmlFile(fileName + ".missing"));
            Assert.Equal(Sample, xmlWrapper.GetXml());
            File.Delete(fileName);
        }

        [Fact]
        public void MovesTheCursorAbout()
        {
            XMLWrapper xmlWrapper = Load(Sample);

            // The cursor starts at the root. FirstChild2 moves it to the first a, and once it is
            // on b, which has no children, FirstChild2 fails.
            Assert.True(xmlWrapper.FirstChild2());
            Assert.Equal("1", xmlWrapper.GetAttrValue("i"));
            Assert.True(xmlWrapper.NextSibling2());
            Assert.Equal("b", xmlWrapper.Tag);
            Assert.False(xmlWrapper.FirstChild2());
            // GetRoot2 returns the cursor to the root, since child lookups start from the current
            // node.
            xmlWrapper.GetRoot2();
            // Indexes count from 0: index 1 is b, 2 is the second a, and 3 is past the end.
            Assert.True(xmlWrapper.GetChild2(2));
            Assert.Equal("2", xmlWrapper.GetAttrValue("i"));
            Assert.False(xmlWrapper.FindChild2("z"));
            xmlWrapper.GetRoot2();
            Assert.True(xmlWrapper.FindChild2("b"));
            xmlWrapper.GetRoot2();
            Assert.True(xmlWrapper.LastChild2());
            Assert.Equal("2", xmlWrapper.GetAttrValue("i"));

            XMLWrapper root = xmlWrapper.GetRoot();
            Assert.Equal("r", root.Tag);
            Assert.Equal("1", root.FirstChild().GetAttrValue("i"));
            Assert.Equal("b", root.FindChild("b").Tag);
            Assert.Null(root.FindChild("z"));
            Assert.Equal("b", root.GetChild(1).Tag);
            Assert.Null(root.GetChild(3));
            Assert.Equal("2", root.LastChild().GetAttrValue("i"));
            Assert.Equal("b", root.FirstChild().NextSibling().Tag);
            Assert.Null(root.LastChild().NextSibling());
            Assert.Equal("r", root.LastChild().GetParent().Tag);
            // GetNthChildWithTag counts only children with that tag, from 0, so index 1 is the
            // second a and index 2 finds none.
            Assert.Equal("1", root.GetChildWithTag("a").GetAttrValue("i"));
            Assert.Equal("2", root.GetNthChildWithTag("a", 1).GetAttrValue("i"));
            Assert.Null(root.GetNthChildWithTag("a", 2));
        }

        [Fact]
        public void ReadsTagsContentsAndAttributes()
        {
            // c holds a child element and then text; its Content gives only the text, not the
            // inner d.
            XMLWrapper xmlWrapper = Load("<r><a i=\"1\" n=\"x\">one</a><e /><c><d>in</d>text</c><a i=\"2\">two</a><a i=\"5\"></a></r>");
            bool bUpdate = false;

            Assert.Equal("r", xmlWrapper.Tag);
            // NumChildren counts all five element children, including the empty ones.
            Assert.Equal(5, xmlWrapper.NumChildren);
            // A missing attribute reads as an empty string, not null.
            Assert.Equal(string.Empty, xmlWrapper.GetAttrValue("i"));
            Assert.Equal("text", xmlWrapper.FindChild("c").Content);
            Assert.Equal("<e />", xmlWrapper.GetChild(1).GetXml());
            Assert.Equal("one", xmlWrapper.GetChildContent("a"));
            Assert.Equal("text", xmlWrapper.GetChildContentByIndex(2));

            // For GetChildContent the flag is true only when the child has content, so the empty e
            // leaves it false, just like the missing z.
            Assert.Equal("one", xmlWrapper.GetChildContent("a", ref bUpdate));
            Assert.True(bUpdate);
            Assert.Equal(string.Empty, xmlWrapper.GetChildContent("e", ref bUpdate));
            Assert.False(bUpdate);
            Assert.Equal(string.Empty, xmlWrapper.GetChildContent("z", ref bUpdate));
            Assert.False(bUpdate);

            Assert.Equal("two", xmlWrapper.GetChildContentsByAttribute("a", "i", "2"));
            Assert.Equal("two", xmlWrapper.GetChildContentsByAttribute("a", "i", "2", ref bUpdate));
            Assert.True(bUpdate);
            // Here the flag follows the match rather than the content: the empty a with i=5 sets
            // it true, while having no a with i=3 sets it false.
            Assert.Equal(string.Empty, xmlWrapper.GetChildContentsByAttribute("a", "i", "5", ref bUpdate));
            Assert.True(bUpdate);
            Assert.Equal(string.Empty, xmlWrapper.GetChildContentsByAttribute("a", "i", "3", ref bUpdate));
            Assert.False(bUpdate);

            // The DeffAttributes forms first pick the a whose i matches. The second a has no n,
            // which gives an empty string and false.
            Assert.Equal("x", xmlWrapper.GetChildAttriValueByAttributesOne("a", "n"));
            Assert.Equal("x", xmlWrapper.GetChildAttriValueByDeffAttributes("a", "i", "1", "n"));
            Assert.Equal("x", xmlWrapper.GetChildAttriValueByDeffAttributes("a", "i", "1", "n", ref bUpdate));
            Assert.True(bUpdate);
            Assert.Equal(string.Empty, xmlWrapper.GetChildAttriValueByDeffAttributes("a", "i", "2", "n", ref bUpdate));
            Assert.False(bUpdate);
        }

        [Fact]
        public void EditsTheTree()
        {
            XMLWrapper xmlWrapper = Load("<r k=\"v\"><a>one</a><b><c /></b></r>");

            xmlWrapper.Tag = "s";
            xmlWrapper.FindChild("a").Tag = "x";
            xmlWrapper.FindChild("x").Content = "changed";
            // Setting Content on b, which has a child, adds text after c rather than replacing it.
            xmlWrapper.FindChild("b").Content = "added";
            // AddAttribute refuses a name that already exists, while UpdateAttribute changes it in
            // place. The expected output puts the new m before k.
            Assert.False(xmlWrapper.AddAttribute("k", "w"));
            Assert.True(xmlWrapper.AddAttribute("m", "1"));
            Assert.True(xmlWrapper.UpdateAttribute("k", "w"));
            Assert.Equal("<s m=\"1\" k=\"w\"><x>changed</x><b><c />added</b></s>", xmlWrapper.GetXml());

            // NewChild appends a node and returns it, so attributes can be chained.
            // NewChildToFirst inserts before the first child, and AddChildTree appends the other
            // wrapper's root with its subtree.
            xmlWrapper.NewChild("last", "9").AddAttribute("id", "9");
            xmlWrapper.NewChildToFirst("first", "0");
            Assert.True(xmlWrapper.AddChildTree(Load("<t><u id=\"7\" /></t>")));
            Assert.Equal("<s m=\"1\" k=\"w\"><first>0</first><x>changed</x><b><c />added</b><last id=\"9\">9</last><t><u id=\"7\" /></t></s>",
                xmlWrapper.GetXml());

            XMLWrapper records = Load("<r><a id=\"1\">x</a>text<a><id>2</id></a><a id=\"2\" /><a id=\"3\" /><a id=\"4\" /></r>");
            int index = 0;
            // Both the a whose child element id holds 2 and the a with attribute id=2 are removed,
            // so the match covers either form.
            Assert.True(records.DeleteChild("id", "2"));
            Assert.Equal("<r><a id=\"1\">x</a>text<a id=\"3\" /><a id=\"4\" /></r>", records.GetXml());
            // The ref overload also sets index, which the test expects to be 3 here.
            Assert.True(records.DeleteChild("id", "3", ref index));
            Assert.Equal(3, index);
            // Together, the two deletions remove the a with id=4 and the text, leaving only the
            // first a.
            Assert.True(records.DeleteLastChild());
            Assert.True(records.DeleteCurrentNodeLastChild());
            Assert.Equal("<r><a id=\"1\">x</a></r>", records.GetXml());
            Assert.True(records.FirstChild2());
            // ClearCurrentChild empties the a under the cursor; with nothing left, a second clear
            // returns false.
            Assert.True(records.ClearCurrentChild());
            Assert.Equal(0, records.NumChildren);
            Assert.False(records.ClearCurrentChild());
        }

        [Fact]
        public void SavesToFilesAndStrings()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The save goes into folders that don't exist yet, so SaveXml must create them. The
            // GUID keeps runs apart, and the whole folder is deleted afterwards.
            string fileName = Path.Combine(folder, "new", "saved.xml");
            XMLWrapper xmlWrapper = Load("<r><a>one</a></r>");

            Assert.True(xmlWrapper.SaveXml(fileName));
            XMLWrapper savedWrapper = new XMLWrapper();
            Assert.True(savedWrapper.LoadXmlFile(fileName));
            Assert.Equal("one", savedWrapper.GetChildContent("a"));

            // SaveXmlForUpdate writes over a read-only file and leaves its read-only flag cleared.
            File.SetAttributes(fileName, FileAttributes.ReadOnly);
            xmlWrapper.FindChild("a").Content = "two";
            Assert.True(xmlWrapper.SaveXmlForUpdate(fileName));
            Assert.Equal(0, (int)(File.GetAttributes(fileName) & FileAttributes.ReadOnly));
            Assert.True(savedWrapper.LoadXmlFile(fileName));
            Assert.Equal("two", savedWrapper.GetChildContent("a"));
            Directory.Delete(folder, true);

            // With Encoding and Standalone set, SaveXmlToString puts a declaration in front.
            xmlWrapper.Encoding = "utf-8";
            xmlWrapper.Standalone = true;
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><r><a>two</a></r>",
                xmlWrapper.SaveXmlToString());

            // A document that already has a declaration keeps it unchanged, even after the
            // encoding is set.
            XMLWrapper declaredWrapper = Load("<?xml version=\"1.0\"?><r />");
            declaredWrapper.Encoding = "utf-8";
            Assert.Equal("<?xml version=\"1.0\"?><r />", declaredWrapper.SaveXmlToString());
        }

        [Fact]
        public void SearchForAttribute2SearchesTheWholeTree()
        {
            // Only the later of the two d elements has k. A miss returns false, and a hit leaves
            // the cursor on the match, as Tag shows.
            XMLWrapper xmlWrapper = Load("<r><a><b><c /></b></a><d /><d k=\"v\" /></r>");

            Assert.False(xmlWrapper.SearchForAttribute2(null, "d", "k", "w"));
            Assert.True(xmlWrapper.SearchForAttribute2(null, "d", "k", "v"));
            Assert.Equal("d", xmlWrapper.Tag);
        }
    }
}
