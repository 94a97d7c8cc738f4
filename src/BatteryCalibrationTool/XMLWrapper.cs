/*
 * Wraps an XmlDocument behind a cursor, xmlCurrentNode, through which every read, edit and
 * navigation call works. Methods ending in 2 move this object's own cursor and return a bool.
 * Their counterparts without the suffix return a new XMLWrapper that shares this XmlDocument and
 * declaration, so edits through any of them change one tree. A document is filled by LoadXml or
 * LoadXmlFile, read and changed relative to the cursor, then written by SaveXml, SaveXmlForUpdate
 * or SaveXmlToString. The two file saves first call IsRemainingSpaceEnough, which serializes the
 * document to memory to measure it against the target drive's free space. Most failures come back
 * as false, an empty string or null rather than as exceptions.
 */
using System;
using System.Linq;
using System.Text;

using System.Xml;
using System.IO;

namespace BatteryCalibrationTool
{
    public class XMLWrapper
    {
        /// <summary>
        /// we are keeping a private xmlDoc that is created only once by the global object.
        /// </summary>
        private XmlDocument xmlDoc;

        /// <summary>
        /// Don't allow the setting of the current node.  We control it
        /// with the commands like FirstChild().
        /// </summary>
        private XmlNode xmlCurrentNode;

        // allow the setting of the two fields...
        private XmlDeclaration xmlDecl;

        /// <summary>
        /// record xml size
        /// </summary>
        private ulong xmlSize;

        /// <summary>
        /// Native call used only by IsRemainingSpaceEnough; its first out value is the free space
        /// available to the calling user on the given root.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Constructor
        /// </summary>
        public XMLWrapper()
        {
            // Every wrapper starts with a one-element document rooted at <unnamed/>, so the cursor
            // is set before anything is loaded. The navigation methods that return a wrapper
            // overwrite xmlDoc, xmlDecl and the cursor right after construction.
            xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml("<unnamed/>");
                xmlCurrentNode = xmlDoc.DocumentElement;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Load xml file to make in to a dom tree.
        /// </summary>
        /// <param name="fileName">xml file</param>
        /// <returns>true if ok</returns>
        public bool LoadXmlFile(string fileName)
        {
            bool ret = false;
            // Null, empty or nonexistent paths return false without touching the document; parse
            // errors are swallowed, and the cursor moves to the new root only on success.
            if (fileName != null && fileName.Length != 0)
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        // With no resolver, loading does not fetch any external DTD or entity the
                        // file refers to.
                        xmlDoc.XmlResolver = null;
                        // A declaration in the loaded file stays in the tree but is not copied
                        // into xmlDecl, so Encoding reads empty and Standalone false until one of
                        // them is set.
                        xmlDoc.Load(fileName);
                        xmlCurrentNode = xmlDoc.DocumentElement;
                        ret = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Loads an xml stream into the current document.
        /// </summary>
        /// <param name="xmlData">xml string data</param>
        /// <returns>True if successful</returns>
        public bool LoadXml(string xmlData)
        {
            bool ret = false;
            // Same contract as LoadXmlFile but parses a string; null or empty input returns false
            // and leaves the cursor where it was.
            if (xmlData != null && xmlData.Length != 0)
            {
                try
                {
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlData);
                    xmlCurrentNode = xmlDoc.DocumentElement;
                    ret = true;
                }
                catch (Exception)
                {
                }
            }

            return ret;
        }


        /// <summary>
        /// Retrieves or sets the current XML element tag.  If the current
        /// element is the doc element passed to this object at the start, then
        /// this command will copy the xml to a new xml wrapper, and then
        /// load that as the new outermost doc element.
        /// </summary>
        public string Tag
        {
            get
            {
                string ret = string.Empty;

                if (xmlCurrentNode != null)
                {
                    // Name is the qualified name, prefix included; on a text-node cursor it reads
                    // "#text".
                    ret = xmlCurrentNode.Name;
                }

                return ret;
            }
            // An element's name cannot be set on the node, so the setter builds a new element with
            // the new name, deep-clones every attribute and child into it, and swaps it in. An
            // invalid name makes CreateElement throw, which is swallowed and leaves the tree as it
            // was.
            set
            {
                if (xmlCurrentNode != null)
                {
                    try
                    {
                        // The new element is created in this same document, so the cloned
                        // attributes and children can be attached without importing.
                        XmlElement tempNode = xmlDoc.CreateElement(value);

                        // Clone the contents of the old element into this one,
                        // include all attributes and children nodes...
                        for (int i = 0; i < xmlCurrentNode.Attributes.Count; i++)
                        {
                            tempNode.SetAttributeNode(
                                (XmlAttribute)xmlCurrentNode.Attributes[i].CloneNode(true));
                        }
                        for (int i = 0; i < xmlCurrentNode.ChildNodes.Count; i++)
                        {
                            tempNode.AppendChild(xmlCurrentNode.ChildNodes[i].CloneNode(true));
                        }

                        // This is when the document element is being changed...
                        if (xmlCurrentNode == xmlDoc.DocumentElement)
                        {
                            // For the root, the whole document is reloaded from the new element's
                            // markup. This drops every other top-level node, a declaration or
                            // comment included, and wrappers sharing this document keep cursors on
                            // nodes of the discarded tree.
                            xmlDoc.LoadXml(tempNode.OuterXml);
                            xmlCurrentNode = xmlDoc.DocumentElement;
                        }
                        else
                        {
                            // Replace the node in the tree
                            xmlCurrentNode.ParentNode.ReplaceChild(tempNode, xmlCurrentNode);
                            // A non-root element is replaced at its own position in the parent and
                            // the cursor follows the new element, so sibling order is kept.
                            xmlCurrentNode = tempNode;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the Encoding property
        /// </summary>
        public string Encoding
        {
            get
            {
                string ret = string.Empty;

                if (xmlDecl != null)
                {
                    ret = xmlDecl.Encoding;
                }

                return ret;
            }
            // The declaration exists only in xmlDecl until SaveXml or SaveXmlToString inserts it
            // before the root. Changing it here after insertion edits that same node in the tree.
            set
            {
                if (xmlDecl != null)
                {
                    xmlDecl.Encoding = value;
                }
                else if (xmlDoc != null)
                {
                    // A newly created declaration fixes the version at 1.0 and leaves standalone
                    // unset. Either setter creates it and the other then edits the same node, so
                    // the order of setting Encoding and Standalone does not matter.
                    xmlDecl = xmlDoc.CreateXmlDeclaration("1.0", value, null);
                }
            }
        }


        /// <summary>
        /// Retrieves or sets the Standalone document flag
        /// </summary>
        public bool Standalone
        {
            get
            {
                bool ret = false;

                if (xmlDecl != null)
                {
                    // The comparison ignores case, so "YES" also reads as true; any other value,
                    // or no declaration at all, gives false.
                    ret = (xmlDecl.Standalone.ToLowerInvariant() == "yes");
                }

                return ret;
            }
            set
            {
                // Only "yes" or "no" is ever written, so a value read back through the getter
                // round-trips.
                string newVal = value ? "yes" : "no";

                if (xmlDecl != null)
                {
                    xmlDecl.Standalone = newVal;
                }
                else if (xmlDoc != null)
                {
                    // Creates the declaration with no encoding; a later Encoding assignment fills
                    // it in on this same node.
                    xmlDecl = xmlDoc.CreateXmlDeclaration("1.0", null, newVal);
                }
            }

        }

        /// <summary>
        /// Retrieves the number of children...
        /// </summary>
        public int NumChildren
        {
            // Counts every child node, text, comments and CDATA included, not just elements: for
            // example, <a>x<b/></a> gives 2.
            get
            {
                int count = 0;

                if (xmlCurrentNode != null)
                {
                    if (xmlCurrentNode.HasChildNodes)
                    {
                        count = xmlCurrentNode.ChildNodes.Count;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Retrieves the Content of the current element.
        /// </summary>
        public string Content
        {
            // Returns the value of the first plain Text child only. CDATA sections are skipped
            // here, unlike in GetChildContent, and an element without a text child gives an empty
            // string.
            get
            {
                string ret = string.Empty;

                if (xmlCurrentNode != null)
                {
                    if (xmlCurrentNode.HasChildNodes)
                    {
                        XmlNode parsingNode = xmlCurrentNode.FirstChild;

                        do
                        {
                            if (parsingNode.NodeType == XmlNodeType.Text)
                            {
                                ret = parsingNode.Value;
                                break;
                            }

                            parsingNode = parsingNode.NextSibling;
                        }
                        while (parsingNode != null);

                    }
                }

                return ret;
            }
            set
            {
                // Overwrites the first Text child in place so surrounding child elements keep
                // their order, or appends a new text node after them when there is none.
                if (xmlCurrentNode != null)
                {
                    XmlNode textNode = xmlCurrentNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Text);
                    if (textNode != null)
                    {
                        textNode.Value = value;
                    }
                    else
                    {
                        xmlCurrentNode.AppendChild(xmlDoc.CreateTextNode(value));
                    }
                }
            }
        }

        /// <summary>
        /// Core API: GetRoot command
        /// 
        /// Moves the current node back to the document element.
        /// </summary>
        public void GetRoot2()
        {
            // Only the cursor moves; GetRoot instead returns a separate wrapper and leaves this
            // one where it is.
            if (xmlDoc != null)
            {
                xmlCurrentNode = xmlDoc.DocumentElement;
            }
        }

        /// <summary>
        /// Core API: FirstChild command
        /// 
        /// Gets the current node's first child...if it has one...
        /// </summary>
        public bool FirstChild2()
        {
            // The first child may be a text or comment node rather than an element; on a leaf the
            // cursor stays put and false is returned.
            bool ret = false;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.FirstChild != null)
                {
                    xmlCurrentNode = xmlCurrentNode.FirstChild;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the value of an attribute for an element
        /// </summary>
        public string GetAttrValue(string name)
        {
            // A missing attribute and a present but empty one both give an empty string; a
            // non-element cursor has no attribute collection and also gives an empty string.
            string ret = string.Empty;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.Attributes != null)
                {
                    XmlAttribute attr = xmlCurrentNode.Attributes[name];

                    if (attr != null)
                    {
                        ret = attr.Value;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: NextSibling( tag ) command.
        /// 
        /// Goes to the next sibling element of the current node, if
        /// it has one...
        /// </summary>
        public bool NextSibling2()
        {
            // Moves to the next node of any type, so in mixed content the cursor can land on a
            // text node; at the last child it returns false.
            bool ret = false;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.NextSibling != null)
                {
                    xmlCurrentNode = xmlCurrentNode.NextSibling;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: FindChild( tag ) command
        /// 
        /// Gets the child element with the tag name passed, if it
        /// exists...
        /// </summary>
        public bool FindChild2(string tag)
        {
            // Searches direct children only, comparing the qualified name exactly and
            // case-sensitively, and stops at the first match; with no match the cursor does not
            // move.
            bool ret = false;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == tag)
                        {
                            xmlCurrentNode = parse;
                            ret = true;
                            break;
                        }
                        else
                        {
                            parse = parse.NextSibling;
                        }
                    }
                    while (parse != null);
                }
            }

            return ret;
        }

        public string GetChildContent(string tag)
        {
            // Only the first child named tag is examined, and its first Text or CDATA child is
            // returned. If that child has no text, the result is empty and later children of the
            // same name are not tried.
            string ret = string.Empty;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == tag)
                        {
                            if (parse.HasChildNodes)
                            {
                                XmlNode textNode = parse.FirstChild;
                                do
                                {
                                    if (textNode.NodeType == XmlNodeType.Text || textNode.NodeType == XmlNodeType.CDATA)
                                    {
                                        ret = textNode.Value;
                                        break;
                                    }
                                    else
                                    {
                                        textNode = textNode.NextSibling;
                                    }
                                }
                                while (textNode != null);
                            }

                            break;
                        }
                        else
                        {
                            parse = parse.NextSibling;
                        }
                    }
                    while (parse != null);
                }
            }

            return ret;
        }

        public string GetChildContent(string tag, ref bool bUpdate)
        {
            string ret = string.Empty;
            bool bFound = false;
            // bUpdate starts true. It ends false when the cursor has children but none named tag,
            // or when the match is an empty self-closing element. A cursor without children leaves
            // it true.
            bUpdate = true;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == tag)
                        {
                            bFound = true;
                            if (parse.HasChildNodes)
                            {
                                XmlNode textNode = parse.FirstChild;
                                do
                                {
                                    if (textNode.NodeType == XmlNodeType.Text || textNode.NodeType == XmlNodeType.CDATA)
                                    {
                                        ret = textNode.Value;
                                        break;
                                    }
                                    else
                                    {
                                        textNode = textNode.NextSibling;
                                    }
                                }
                                while (textNode != null);
                            }
                            else
                            {
                                // Empty matches are told apart by their serialized form: <tag />
                                // contains "tag /" and clears bUpdate, while <tag></tag> contains
                                // "/tag" and keeps it true.
                                if (parse.OuterXml.Contains(tag + " /"))
                                {
                                    bUpdate = false;
                                    break;
                                }
                                else if (parse.OuterXml.Contains("/" + tag))
                                    bUpdate = true;
                            }

                            break;
                        }
                        else
                        {
                            parse = parse.NextSibling;
                        }
                    }
                    while (parse != null);
                    if (!bFound)
                    {
                        bUpdate = false;
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// index is zero-based over all child node types, not only elements; an out-of-range index
        /// makes Item return null and gives an empty string. Only a Text child of that node is
        /// read, not CDATA.
        /// </summary>
        public string GetChildContentByIndex(int index)
        {
            string ret = string.Empty;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.ChildNodes.Item(index);
                    if (parse != null && parse.HasChildNodes)
                    {
                        XmlNode textNode = parse.FirstChild;
                        do
                        {
                            if (textNode.NodeType == XmlNodeType.Text)
                            {
                                ret = textNode.Value;
                                break;
                            }
                            else
                                textNode = textNode.NextSibling;
                        }
                        while (textNode != null);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Appending an attribute whose name is already present replaces the old one, so this sets
        /// or adds. The cursor has to be an element, since other node types have no attribute
        /// collection.
        /// </summary>
        public bool UpdateAttribute(string name, string value)
        {
            bool ret = false;

            if (xmlDoc != null && xmlCurrentNode != null && name != null)
            {
                XmlAttribute newAttr = xmlDoc.CreateAttribute(name);

                newAttr.Value = value;
                xmlCurrentNode.Attributes.Append(newAttr);

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Adds a name/value string attribute to the current element
        /// 
        /// This only adds the attribute to the doc
        /// if there is not one with the same name.
        /// </summary>
        /// <param name="name">string attribute name</param>
        /// <param name="value">string attribute value</param>
        /// <returns>True if attribute added.</returns>
        public bool AddAttribute(string name, string value)
        {
            bool ret = false;

            if (xmlDoc != null && xmlCurrentNode != null && name != null)
            {
                // An existing attribute of that name is left untouched and false is returned,
                // whereas UpdateAttribute overwrites it.
                XmlAttribute findAttr = xmlCurrentNode.Attributes[name];

                if (findAttr == null)
                {
                    XmlAttribute newAttr = xmlDoc.CreateAttribute(name);

                    newAttr.Value = value;
                    xmlCurrentNode.Attributes.Append(newAttr);

                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes all the attributes, elements, and content within
        /// the current element.
        /// </summary>
        public void Clear()
        {
            // RemoveAll drops attributes as well as children and text. The element itself stays in
            // the tree and the cursor stays on it.
            if (xmlCurrentNode != null)
            {
                xmlCurrentNode.RemoveAll();
            }
        }

        /// <summary>
        /// Returns the contents of the current XML object as an XML 
        /// string.
        /// </summary>
        /// <returns>XML string</returns>
        public string GetXml()
        {
            string ret = string.Empty;

            // Only the cursor's subtree is serialized, so no declaration appears; call GetRoot2
            // first to get the whole root element.
            if (xmlCurrentNode != null)
            {
                ret = xmlCurrentNode.OuterXml;
            }

            return ret;
        }

        /// <summary>
        /// Save the current xml document to the file name passed
        /// in.
        /// </summary>
        /// <param name="fileName">name to save the file as</param>
        /// <returns>true if ok</returns>
        public bool SaveXml(string fileName)
        {
            // Returns false, leaving the file as it was, when the space check fails or any step
            // throws.
            bool ret = false;

            if (xmlDoc != null)
            {
                try
                {
                    // Insert the XML Declaration.
                    // Check if the declaration is already there or not.
                    // If already there just save. Otherwise create a new declaration and
                    // insert it before the first element. Then save.
                    if (xmlDecl != null)
                    {
                        // The text search finds any "<?xml" in the serialized document, so a
                        // declaration already in the tree, from a loaded file or an earlier save,
                        // blocks a second insertion.
                        string strAll = xmlDoc.InnerXml;
                        if (!strAll.Contains("<?xml"))
                            xmlDoc.InsertBefore(xmlDecl, xmlDoc.DocumentElement);
                    }

                    // Missing folders on the path are created before the space check, so they can
                    // exist afterwards even when the save is refused for lack of space.
                    string savePath = System.IO.Path.GetDirectoryName(fileName);
                    if (null != savePath && !System.IO.Directory.Exists(savePath))
                    {
                        System.IO.Directory.CreateDirectory(savePath);
                    }

                    // This check also records the document's byte size in xmlSize, which
                    // getXmlSize reports.
                    if (IsRemainingSpaceEnough(fileName))
                    {
                        xmlDoc.Save(fileName);
                        ret = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// 用于强制更新XML、解析软件才使用
        /// 因为要更新软件会覆盖掉以前的XML，而以前的XML如果带只读属性的话，直接Save文件会提示没有访问权限，写保护错误
        /// 请不到特殊时刻不要使用
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveXmlForUpdate(string fileName)
        {
            // Unlike SaveXml, this neither inserts the stored declaration nor creates missing
            // folders; it only clears a read-only flag before the same space check and save.
            bool ret = false;

            if (xmlDoc != null && !string.IsNullOrEmpty(fileName))
            {
                FileInfo fileInfo = new FileInfo(fileName);
                // Setting Normal clears the read-only flag together with every other attribute bit
                // such as hidden or archive, so Save can overwrite the file.
                if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                {
                    fileInfo.Attributes = FileAttributes.Normal;
                }
                if (xmlDoc != null)
                {
                    try
                    {
                        if (IsRemainingSpaceEnough(fileName))
                        {
                            xmlDoc.Save(fileName);
                            ret = true;
                        }
                    }
                    catch
                    { }

                }
            }
            return ret;
        }

        /// <summary>
        /// Save the current xml document to a string
        /// </summary>
        public string SaveXmlToString()
        {
            // Returns an empty string when the document is missing or serialization throws.
            string ret = "";

            if (xmlDoc != null)
            {
                try
                {
                    // Insert the XML Declaration, unless the document already has one.
                    if (xmlDecl != null && !xmlDoc.InnerXml.Contains("<?xml"))
                    {
                        xmlDoc.InsertBefore(xmlDecl, xmlDoc.DocumentElement);
                    }

                    // Inserting the declaration above changes the document itself, so later saves
                    // find it already present. The string holds the whole document, not just the
                    // cursor's subtree.
                    StringWriter sw = new StringWriter();
                    XmlTextWriter xw = new XmlTextWriter(sw);
                    xmlDoc.WriteTo(xw);

                    ret = sw.ToString();

                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: GetChild(x) command
        /// 
        /// Gets the child element at index (0 based) if the current
        /// element has any children.
        /// </summary>
        public bool GetChild2(int index)
        {
            // index is zero-based over all child node types; a negative or too-large index gives
            // null from Item, and the cursor stays where it was.
            bool ret = false;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode childNode = xmlCurrentNode.ChildNodes.Item(index);

                    if (childNode != null)
                    {
                        xmlCurrentNode = childNode;
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: LastChild command
        /// 
        /// Gets the current node's last child...if it has one...
        /// </summary>
        public bool LastChild2()
        {
            // Like FirstChild2, the last child may be a text or comment node rather than an
            // element.
            bool ret = false;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    xmlCurrentNode = xmlCurrentNode.LastChild;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: GetRoot command
        /// 
        /// Creates an XMLObject that wraps our global xmlDoc to
        /// clone the original xml document.
        /// </summary>
        public XMLWrapper GetRoot()
        {
            // The returned wrapper shares this XmlDocument and xmlDecl rather than a copy, so
            // edits through either one show in the other; only the cursors are independent.
            XMLWrapper ret = new XMLWrapper();

            if (xmlDoc != null)
            {
                ret.xmlDoc = this.xmlDoc;
                ret.xmlDecl = this.xmlDecl;
                ret.xmlCurrentNode = ret.xmlDoc.DocumentElement;
            }

            return ret;
        }

        /// <summary>
        /// Core API: FirstChild command
        /// 
        /// Gets the current node's first child...if it has one...
        /// </summary>
        public XMLWrapper FirstChild()
        {
            // A leaf returns null rather than an empty wrapper, so callers must check before
            // chaining further calls.
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    ret = new XMLWrapper();
                    ret.xmlDoc = this.xmlDoc;
                    ret.xmlDecl = this.xmlDecl;
                    ret.xmlCurrentNode = xmlCurrentNode.FirstChild;
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: FindChild( tag ) command
        /// 
        /// Gets the child element with the tag name passed, if it
        /// exists...
        /// </summary>
        public XMLWrapper FindChild(string tag)
        {
            // Same search as FindChild2, but the match is returned as a new wrapper and this
            // cursor does not move; no match returns null.
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == tag)
                        {
                            ret = new XMLWrapper();
                            ret.xmlDoc = this.xmlDoc;
                            ret.xmlDecl = this.xmlDecl;
                            ret.xmlCurrentNode = parse;
                            break;
                        }
                        else
                        {
                            parse = parse.NextSibling;
                        }
                    }
                    while (parse != null);
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: GetChild(x) command
        /// 
        /// Gets the child element at index (0 based) if the current
        /// element has any children.
        /// </summary>
        public XMLWrapper GetChild(int index)
        {
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode childNode = xmlCurrentNode.ChildNodes.Item(index);

                    if (childNode != null)
                    {
                        ret = new XMLWrapper();
                        ret.xmlDoc = this.xmlDoc;
                        ret.xmlDecl = this.xmlDecl;
                        ret.xmlCurrentNode = childNode;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: LastChild command
        /// 
        /// Gets the current node's last child...if it has one...
        /// </summary>
        public XMLWrapper LastChild()
        {
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    ret = new XMLWrapper();
                    ret.xmlDoc = this.xmlDoc;
                    ret.xmlDecl = this.xmlDecl;
                    ret.xmlCurrentNode = xmlCurrentNode.LastChild;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the first child element with the tag passed,
        /// skipping any other tags.
        /// </summary>
        public XMLWrapper GetChildWithTag(string tag)
        {
            // Matches the same way as FindChild: direct children only, exact case-sensitive name,
            // first match wins.
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parser = xmlCurrentNode.FirstChild;

                    do
                    {
                        if (parser.Name == tag)
                        {
                            ret = new XMLWrapper();
                            ret.xmlDoc = this.xmlDoc;
                            ret.xmlDecl = this.xmlDecl;
                            ret.xmlCurrentNode = parser;
                            break;
                        }

                        parser = parser.NextSibling;
                    }
                    while (parser != null);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets only the child element with the tag passed, and then
        /// returns the indices that matches the tag
        /// </summary>
        public XMLWrapper GetNthChildWithTag(string tag, int n)
        {
            // Returns null when fewer than n + 1 direct children carry the tag.
            XMLWrapper ret = null;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    int tagCount = 0;
                    XmlNode parser = xmlCurrentNode.FirstChild;

                    do
                    {
                        if (parser.Name == tag)
                        {
                            // tagCount is compared before it is incremented, so n counts from 0
                            // among matching children: with children a, b, a, a and n = 1, the
                            // third child is returned.
                            if (n == tagCount++)
                            {
                                ret = new XMLWrapper();
                                ret.xmlDoc = this.xmlDoc;
                                ret.xmlDecl = this.xmlDecl;
                                ret.xmlCurrentNode = parser;

                                break;
                            }
                        }

                        parser = parser.NextSibling;
                    }
                    while (parser != null);
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: NextSibling( tag ) command.
        /// 
        /// Goes to the next sibling element of the current node, if
        /// it has one...
        /// </summary>
        public XMLWrapper NextSibling()
        {
            // Any node type counts as a sibling, so the returned wrapper may sit on text; null at
            // the last child.
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.NextSibling != null)
                {
                    ret = new XMLWrapper();
                    ret.xmlDoc = this.xmlDoc;
                    ret.xmlDecl = this.xmlDecl;
                    ret.xmlCurrentNode = xmlCurrentNode.NextSibling;
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: GetParent command
        /// 
        /// Gives you the parent object of the object currently active.
        /// </summary>
        public XMLWrapper GetParent()
        {
            // The document element's parent is the XmlDocument node itself, so there the result
            // wraps the document; only above that does it become null.
            XMLWrapper ret = null;

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.ParentNode != null)
                {
                    ret = new XMLWrapper();
                    ret.xmlDoc = this.xmlDoc;
                    ret.xmlDecl = this.xmlDecl;
                    ret.xmlCurrentNode = xmlCurrentNode.ParentNode;
                }
            }

            return ret;
        }

        /// <summary>
        /// Core API: NewChild( tag ) command
        /// 
        /// Creates an empty child at the end of the child list, (and
        /// returns it???)
        /// </summary>
        /// <param name="tag">new element tag</param>
        /// <returns>XML Object to the new element.</returns>
        public XMLWrapper NewChild(string tag, string content)
        {
            // The new element goes after all existing children. Only the returned wrapper points
            // at it, and this wrapper's cursor does not move.
            XMLWrapper ret = null;

            if (xmlDoc != null && xmlCurrentNode != null && tag != null)
            {
                XmlNode newNode = xmlDoc.CreateElement(tag);
                // Setting InnerText stores content as a single text child, escaping any markup
                // instead of parsing it.
                newNode.InnerText = content;
                xmlCurrentNode.AppendChild(newNode);

                ret = new XMLWrapper();
                ret.xmlDoc = this.xmlDoc;
                ret.xmlDecl = this.xmlDecl;
                ret.xmlCurrentNode = newNode;
            }

            return ret;
        }

        /// <summary>
        /// Creates a child at the start of the child list and returns it.
        /// </summary>
        /// <param name="tag">new element tag</param>
        /// <returns>XML Object to the new element.</returns>
        public XMLWrapper NewChildToFirst(string tag, string content)
        {
            // Same as NewChild but places the new element before all existing children.
            XMLWrapper ret = null;

            if (xmlDoc != null && xmlCurrentNode != null && tag != null)
            {
                XmlNode newNode = xmlDoc.CreateElement(tag);
                newNode.InnerText = content;
                xmlCurrentNode.PrependChild(newNode);

                ret = new XMLWrapper();
                ret.xmlDoc = this.xmlDoc;
                ret.xmlDecl = this.xmlDecl;
                ret.xmlCurrentNode = newNode;
            }

            return ret;
        }

        public bool DeleteLastChild()
        {
            // Works on the document element whatever the cursor points at. The removed node is the
            // last child of any type, which can be text or a comment.
            bool ret = false;
            if (xmlDoc != null)
            {
                int count = xmlDoc.DocumentElement.ChildNodes.Count;
                if (count > 0)
                {
                    XmlNode lastNode = xmlDoc.DocumentElement.ChildNodes.Item(count - 1);
                    xmlDoc.DocumentElement.RemoveChild(lastNode);
                    ret = true;
                }
            }
            return ret;
        }

        public bool DeleteCurrentNodeLastChild()
        {
            // Same as DeleteLastChild but on the cursor node's children; the cursor itself does
            // not move.
            bool ret = false;
            if (xmlDoc != null)
            {
                int count = xmlCurrentNode.ChildNodes.Count;
                if (count > 0)
                {
                    XmlNode lastNode = xmlCurrentNode.ChildNodes.Item(count - 1);
                    xmlCurrentNode.RemoveChild(lastNode);
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Scans the document element's children. An element is removed if its attribute name
        /// equals value, or if it has a direct child element named name whose text equals value.
        /// index grows by one for each child visited, text and comments included, starting from the
        /// caller's value.
        /// </summary>
        public bool DeleteChild(string name, string value, ref int index)
        {
            bool ret = false;
            if (xmlDoc != null)
            {
                XmlNode mynode = xmlDoc.DocumentElement;
                if (mynode.ChildNodes.Count > 0)
                {
                    XmlNodeList nodeList = mynode.ChildNodes;
                    foreach (XmlNode node in nodeList)
                    {
                        //获取结点对象
                        index++;
                        XmlElement xe = node as XmlElement;
                        if (xe == null)
                        {
                            continue;
                        }
                        //如果结点对象中指定属性等于指定值，remove
                        if (xe.GetAttribute(name).Equals(value))
                        {
                            // GetAttribute returns an empty string for a missing attribute, so a
                            // value of "" matches every element that lacks the attribute.
                            mynode.RemoveChild(xe);//删除
                            ret = true;
                        }
                        else
                        {
                            // 结点转成xml元素
                            XmlNodeList childList = xe.ChildNodes;
                            // 遍历其子集
                            foreach (XmlNode node1 in childList)
                            {
                                XmlElement e1 = node1 as XmlElement;
                                if (e1 != null && e1.Name.Equals(name) && e1.InnerText.Equals(value))
                                {
                                    mynode.RemoveChild(xe);//删除
                                    ret = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same matching rules as the overload above, but on the cursor node's children and without
        /// counting visits.
        /// </summary>
        public bool DeleteChild(string name, string value)
        {
            bool ret = false;
            if (xmlDoc != null)
            {
                XmlNode mynode = xmlCurrentNode;
                if (mynode.ChildNodes.Count > 0)
                {
                    XmlNodeList nodeList = mynode.ChildNodes;
                    // Enumerating a copied list lets matching children be removed inside the loop
                    // without disturbing the walk over the rest.
                    foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
                    {
                        //获取结点对象
                        XmlElement xe = node as XmlElement;
                        if (xe == null)
                        {
                            continue;
                        }
                        //如果结点对象中指定属性等于指定值，remove
                        if (xe.GetAttribute(name).Equals(value))
                        {
                            mynode.RemoveChild(xe);//删除
                            ret = true;
                        }
                        else
                        {
                            // 结点转成xml元素
                            XmlNodeList childList = xe.ChildNodes;
                            // 遍历其子集
                            foreach (XmlNode node1 in childList)
                            {
                                XmlElement e1 = node1 as XmlElement;
                                if (e1 != null && e1.Name.Equals(name) && e1.InnerText.Equals(value))
                                {
                                    mynode.RemoveChild(xe);//删除
                                    ret = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Core API: AddChildTree command
        /// 
        /// Add the passed XMLObject and all of its children to the
        /// Current object's node list.
        /// </summary>
        /// <param name="tree"></param>
        /// <returns></returns>
        public bool AddChildTree(XMLWrapper tree)
        {
            // ImportNode deep-copies the other wrapper's node into this document, so a tree from
            // another XmlDocument can be added and its source stays in place; the copy goes after
            // existing children.
            bool ret = false;

            if (tree != null && tree.xmlCurrentNode != null && xmlCurrentNode != null)
            {
                XmlNode newChild = xmlDoc.ImportNode(tree.xmlCurrentNode, true);
                xmlCurrentNode.AppendChild(newChild);

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// cursorOut = SearchForAttribute( tag, attr, valuePattern )
        /// 
        /// Searches in the entire tree for the first tag, attribute, and value
        /// that matches the data given.
        /// === Must be a "Cursor aware" Function ======================
        /// </summary>
        /// <param name="after">start searching from here</param>
        /// <param name="tag">tag name</param>
        /// <param name="attr">attribute name</param>
        /// <param name="valuePattern">string value</param>
        /// <returns>true if found</returns>
        public bool SearchForAttribute2(XMLWrapper after, string tag, string attr, string valuePattern)
        {
            // Walks the tree in document order, starting at and including the start node, and
            // keeps going past the end of that node's subtree. The tag is compared
            // case-insensitively, the attribute value exactly. On a match this wrapper's cursor
            // moves to the found node, not the cursor of after.
            bool ret = false;

            // If the object passed is null, then search from the
            // current node...
            XmlNode parse = (after == null) ? xmlCurrentNode : after.xmlCurrentNode;

            if (parse != null)
            {
                XmlNode thisGuy = parse;
                while (true)
                {
                    // See if it matches!?
                    if (thisGuy.Name.ToLowerInvariant() == tag.ToLowerInvariant()
                        && thisGuy.Attributes[attr] != null && thisGuy.Attributes[attr].Value == valuePattern)
                    {
                        xmlCurrentNode = thisGuy;
                        ret = true;
                        break;
                    }

                    // Descend first, so children are checked before the node's following siblings.
                    if (thisGuy.HasChildNodes)
                    {
                        thisGuy = thisGuy.FirstChild;
                    }
                    else
                    {
                        if (thisGuy.NextSibling != null)
                        {
                            thisGuy = thisGuy.NextSibling;
                        }
                        else
                        {
                            // Climbs past ancestors that are last among their siblings. In
                            // <r><a><b/></a><c/></r>, starting at b, the next node tried is c;
                            // once a node has no parent, the whole document has been covered and
                            // the search ends with false.
                            while (thisGuy.ParentNode != null && thisGuy.ParentNode.NextSibling == null)
                            {
                                thisGuy = thisGuy.ParentNode;
                            }
                            if (thisGuy.ParentNode != null && thisGuy.ParentNode.NextSibling != null)
                            {
                                thisGuy = thisGuy.ParentNode.NextSibling;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return ret;
        }






        /// <summary>
        /// 获取当前xml大小,用于在保存时判断是否有足够大小的空间保存该文件
        /// </summary>
        /// <returns></returns>
        public ulong getXmlSize()
        {
            // Converts the byte count from the last IsRemainingSpaceEnough call into kilobytes and
            // adds one: 1500 bytes gives 2 and 2048 gives 3. Before any check it returns 1.
            return xmlSize / 1024 + 1;
        }

        /// <summary>
        /// 判断剩余空间是否足够，判断的时候先调用xmlDoc.save(memorystream)将文件保存到内存，以便确认当前xml文件的大小
        /// </summary>
        /// <param name="path">对比路径</param>
        /// <returns>剩余空间:true，足够;false，不够</returns>
        public bool IsRemainingSpaceEnough(string path)
        {
            // Returns false for a null or empty path and whenever an exception is thrown along the
            // way.
            bool bRet = false;

            ulong lpFreeBytesAvailable = 0;
            ulong lpTotalNumberOfBytes = 0;
            ulong lpTotalNumberOfFreeBytes = 0;
            string drv = string.Empty;

            MemoryStream ms = new MemoryStream();

            try
            {
                // 获取要判断的磁盘信息
                if (!String.IsNullOrEmpty(path))
                {
                    // 从path分析出所在的磁盘，分析不出来则以当前路径为判断依据
                    drv = path.Substring(0, 1);
                    // When the path contains a drive-rooted pattern, its first character is kept,
                    // so D:\data\a.xml gives "D:\". For a path like out\a.xml, the current
                    // directory's drive letter is used instead.
                    String pattern = @"\b[a-z]:\\.*";
                    System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(path, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (matches.Count <= 0)
                    {
                        drv = System.Environment.CurrentDirectory.Substring(0, 1);
                    }
                    drv += ":\\";
                    // lpFreeBytesAvailable, the space usable by the current user on that drive, is
                    // the figure compared below.
                    GetDiskFreeSpaceEx(drv, out lpFreeBytesAvailable, out lpTotalNumberOfBytes, out lpTotalNumberOfFreeBytes);

                    // 计算xml信息的大小
                    xmlDoc.Save(ms);
                    // Serializing to memory gives the byte size Save would write, kept in xmlSize;
                    // the document must fit in that many free bytes for the result to be true.
                    xmlSize = Convert.ToUInt64(ms.Length);

                    // 对比可用空间和文件大小
                    if (xmlSize > lpFreeBytesAvailable)
                        bRet = false;
                    else
                        bRet = true;
                    ms.Close();
                }
            }
            catch (Exception)
            {
                ms.Close();
            }


            return bRet;
        }

        /// <summary>
        /// 删除当前子元素
        /// </summary>
        /// <returns></returns>
        public bool ClearCurrentChild()
        {
            // Succeeds only when the cursor is a direct child of the document element. Otherwise
            // RemoveChild throws and false is returned with the cursor unchanged. On success the
            // cursor returns to the root.
            bool bRet = true;

            try
            {
                xmlDoc.DocumentElement.RemoveChild(xmlCurrentNode);
                xmlCurrentNode = xmlDoc.DocumentElement;
            }
            catch
            {
                //删除指定当前子元素失败
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// 删除指定当前子元素，有时候不是填充在最根上，需要指定父元素的位置
        /// </summary>
        /// <returns></returns>
        public bool ClearCurrentChild(string parentNode)
        {
            bool bRet = true;

            try
            {
                // The parent is the first element with that tag name anywhere in the document. If
                // there is none, or the cursor is not its direct child, the exception is caught
                // and false returned.
                xmlDoc.GetElementsByTagName(parentNode)[0].RemoveChild(xmlCurrentNode);
                xmlCurrentNode = xmlDoc.DocumentElement;
            }
            catch
            {
                //删除指定当前子元素失败
                bRet = false;
            }

            return bRet;
        }




        /// <summary>
        /// 增加函数， 2009-10-16
        /// 通过属性名和属性值找到对于元素结点的内容
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="childAttributeName"></param>
        /// <param name="childAttributeValue"></param>
        /// <returns></returns>
        public string GetChildContentsByAttribute(string childName, string childAttributeName, string childAttributeValue)
        {
            // Returns the first Text or CDATA value of the first direct child named childName
            // whose childAttributeName equals childAttributeValue exactly. Same-named children
            // with other values are skipped, but the first full match ends the search even if it
            // has no text.
            string ret = "";

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == childName && parse != null && parse.Attributes != null)
                        {
                            XmlAttribute xmlAttri = parse.Attributes[childAttributeName];
                            if (xmlAttri != null && xmlAttri.Value == childAttributeValue)
                            {
                                if (parse.HasChildNodes)
                                {
                                    XmlNode textNode = parse.FirstChild;
                                    do
                                    {
                                        if (textNode.NodeType == XmlNodeType.Text || textNode.NodeType == XmlNodeType.CDATA)
                                        {
                                            ret = textNode.Value;
                                            break;
                                        }
                                        else
                                        {
                                            textNode = textNode.NextSibling;
                                        }
                                    }
                                    while (textNode != null);
                                }
                                break;
                            }
                        }
                        parse = parse.NextSibling;
                    }
                    while (parse != null);
                }

            }

            return ret;
        }
        /// <summary>
        /// 根据属性值和属性名获得结点，增加子元素是否带删除标志功能
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="childAttributeName"></param>
        /// <param name="childAttributeValue"></param>
        /// <param name="bUpdate"></param>
        /// <returns></returns>
        public string GetChildContentsByAttribute(string childName, string childAttributeName, string childAttributeValue, ref bool bUpdate)
        {
            string ret = "";
            bool bFound = false;
            // bUpdate ends true only when the match holds text or is written as <name></name>. It
            // is false when nothing matches, when the match is self-closing, or when it holds only
            // non-text children. A cursor without children leaves it true.
            bUpdate = true;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == childName && parse != null && parse.Attributes != null)
                        {
                            XmlAttribute xmlAttri = parse.Attributes[childAttributeName];
                            if (xmlAttri != null && xmlAttri.Value == childAttributeValue)
                            {
                                if (parse.HasChildNodes)
                                {
                                    XmlNode textNode = parse.FirstChild;
                                    do
                                    {
                                        if (textNode.NodeType == XmlNodeType.Text || textNode.NodeType == XmlNodeType.CDATA)
                                        {
                                            ret = textNode.Value;
                                            bFound = true;
                                            break;
                                        }
                                        else
                                        {
                                            textNode = textNode.NextSibling;
                                        }
                                    }
                                    while (textNode != null);
                                }
                                else
                                {
                                    if (parse.OuterXml.Contains(childName + " /"))
                                    {
                                        bUpdate = false;
                                        break;
                                    }
                                    else if (parse.OuterXml.Contains("/" + childName))
                                    {
                                        bUpdate = true;
                                        bFound = true;
                                    }
                                }
                                break;
                            }
                        }
                        parse = parse.NextSibling;
                    }
                    while (parse != null);
                    if (!bFound)
                    {
                        bUpdate = false;
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// 获取当前子元素位置一个属性的值
        /// 2009-12-03
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="childAttriOne"></param>
        /// <returns></returns>
        public string GetChildAttriValueByAttributesOne(string childName, string childAttriOne)
        {
            // Returns the attribute from the first direct child named childName that has it at
            // all; children of that name lacking it are passed over.
            string ret = "";

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == childName && parse != null && parse.Attributes != null)
                        {
                            XmlAttribute xmlAttriOne = parse.Attributes[childAttriOne];
                            if (xmlAttriOne != null)
                            {
                                ret = xmlAttriOne.Value;
                                break;
                            }
                        }
                        parse = parse.NextSibling;
                    }
                    while (parse != null);
                }

            }

            return ret;
        }
        /// <summary>
        /// 获取当前子元素位置两个指定属性名属性值
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="childAttriOne"></param>
        /// <param name="childAttriOneValue"></param>
        /// <param name="childAttriTow"></param>
        /// <returns></returns>
        public string GetChildAttriValueByDeffAttributes(string childName, string childAttriOne, string childAttriOneValue, string childAttriTow)
        {
            // Selects the first direct child named childName whose childAttriOne equals
            // childAttriOneValue and that also has childAttriTow, and returns the latter's value.
            // A child matching only the first attribute does not end the search.
            string ret = "";

            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == childName && parse != null && parse.Attributes != null)
                        {
                            XmlAttribute xmlAttriOne = parse.Attributes[childAttriOne];
                            if (xmlAttriOne != null && xmlAttriOne.Value == childAttriOneValue)
                            {
                                XmlAttribute xmlAttriTow = parse.Attributes[childAttriTow];
                                if (xmlAttriTow != null)
                                {
                                    ret = xmlAttriTow.Value;
                                    break;
                                }
                            }
                        }
                        parse = parse.NextSibling;
                    }
                    while (parse != null);
                }

            }

            return ret;
        }
        /// <summary>
        /// 获取当前子元素位置两个指定属性名属性值,增加子元素是否带删除标志功能
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="childAttriOne"></param>
        /// <param name="childAttriOneValue"></param>
        /// <param name="childAttriTow"></param>
        /// <param name="bUpdate"></param>
        /// <returns></returns>
        public string GetChildAttriValueByDeffAttributes(string childName, string childAttriOne, string childAttriOneValue, string childAttriTow, ref bool bUpdate)
        {
            string ret = "";
            bool bFound = false;
            // Here bUpdate starts false and becomes true only when a value is returned, so unlike
            // the other bUpdate overloads it is also false for a cursor without children.
            bUpdate = false;
            if (xmlCurrentNode != null)
            {
                if (xmlCurrentNode.HasChildNodes)
                {
                    XmlNode parse = xmlCurrentNode.FirstChild;
                    do
                    {
                        if (parse.Name == childName && parse != null && parse.Attributes != null)
                        {
                            XmlAttribute xmlAttriOne = parse.Attributes[childAttriOne];
                            if (xmlAttriOne != null && xmlAttriOne.Value == childAttriOneValue)
                            {
                                XmlAttribute xmlAttriTow = parse.Attributes[childAttriTow];
                                if (xmlAttriTow != null)
                                {
                                    ret = xmlAttriTow.Value;
                                    bUpdate = true;
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                        parse = parse.NextSibling;
                    }
                    while (parse != null);
                    if (!bFound)
                    {
                        bUpdate = false;
                    }
                }
            }
            return ret;
        }
    }
}
