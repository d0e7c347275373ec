using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace SydaRix
{
    /// <summary>
    /// 联系人文件（contacts.xml）中的联系人
    /// </summary>
    public class ContactXD : List<MCContactItem>
    {
        public const string AssistantMail = "assistant@service.example";

        private static readonly string[] mFields = { "Key", "Name", "Nickname", "PersonPhone", "Other", "Remark", "EnterpriseAccount" };
        private static readonly string[] mCompanyFields = { "CompanyName", "Department", "Title", "Phone", "Address" };

        /// <summary>
        /// 读取联系人文件（没有时为空）
        /// </summary>
        public static ContactXD Load(string strPath)
        {
            ContactXD cxd = new ContactXD();
            if (!File.Exists(strPath)) return cxd;
            foreach (XElement xeContact in XDocument.Load(strPath).Root.Elements("contact"))
            {
                MCContactItem mciContact = new MCContactItem();
                foreach (string strField in mFields.Concat(mCompanyFields))
                {
                    GetField(strField).SetValue(mciContact, (string)xeContact.Attribute(strField));
                }
                mciContact.Address = mciContact.Address ?? "";
                cxd.Add(mciContact);
            }
            return cxd;
        }

        private static PropertyInfo GetField(string strField)
        {
            return typeof(MCContactItem).GetProperty(strField, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }

        /// <summary>
        /// 联系人文件重新开始：只有内置的助手
        /// </summary>
        public void ResetContacts()
        {
            this.Clear();
            this.Add(new MCContactItem { Key = AssistantMail, Address = AssistantMail, Name = "助手" });
        }

        /// <summary>
        /// 1.6.9.0 之前的版本：同 ResetContacts
        /// </summary>
        public void ResetContacts_1_6_9_0()
        {
            ResetContacts();
        }

        /// <summary>
        /// 加入或替换（按邮箱）联系人
        /// </summary>
        public void AppendContact(MCContactItem mciContact)
        {
            this.RemoveAll(a => a != mciContact && String.Equals(a.Key, mciContact.Key, StringComparison.OrdinalIgnoreCase));
            if (!this.Contains(mciContact)) this.Add(mciContact);
        }

        public string ToXmlString()
        {
            return new XElement("contacts", this.Select(a => new XElement("contact",
                mFields.Concat(a.FiledsHiddenByCompany ? new string[0] : mCompanyFields)
                    .Select(f => new XAttribute(f, GetField(f).GetValue(a) ?? ""))))).ToString();
        }
    }

    /// <summary>
    /// XML 文档：由字符串读入，中文原样写出
    /// </summary>
    public class DocumentMC : XmlDocument
    {
        public DocumentMC(string strXml)
        {
            this.LoadXml(strXml);
        }

        public string GetXmlStringCN()
        {
            return this.OuterXml;
        }
    }

    /// <summary>
    /// 程序的设置
    /// </summary>
    public static class MCExApp
    {
        public class settingsMe
        {
            public static readonly settingsMe Default = new settingsMe();

            /// <summary>
            /// 与程序版本比较：程序版本较小为 -1，相同为 0，较大为 1
            /// </summary>
            public int CompareVersion(string strVersion)
            {
                return Math.Sign(Assembly.GetExecutingAssembly().GetName().Version.CompareTo(new Version(strVersion)));
            }
        }
    }
}
