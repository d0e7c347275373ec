using System;
using System.Windows;
using System.Windows.Controls;

namespace SydaRix
{
    /// <summary>
    /// 联系人树的项（分组或联系人），也是联系人文件 contacts.xml 中的一个联系人
    /// </summary>
    public class MCContactItem : TreeViewItem
    {
        /// <summary>
        /// 是否隐藏（同一联系人已在别处显示）
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register("IsHidden", typeof(bool), typeof(MCContactItem),
            new PropertyMetadata(false, (d, e) => ((MCContactItem)d).Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible));

        public MCContactItem()
        {
            this.AllSubItems = new ObservableCollectionMC<MCContactItem>();
            this.ItemsSource = this.AllSubItems;
        }

        public new MCContactItem Parent { get; set; }
        public new WindowMC.Tag Tag { get; set; }
        public int TagValue { get; set; }
        public string TagString { get; set; }
        public ObservableCollectionMC<MCContactItem> AllSubItems { get; private set; }
        public int ItemsView { get; set; }
        public int GIndex { get; set; }
        public string Key { get; set; }
        public string QDDate { get; set; }

        /// <summary>
        /// 联系人信息（写入联系人文件，Key 为邮箱）
        /// </summary>
        public string Address { get; set; }
        public new string Name { get; set; }
        public string Nickname { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public string PersonPhone { get; set; }
        public string Other { get; set; }
        public string Remark { get; set; }
        public string EnterpriseAccount { get; set; }

        /// <summary>
        /// 公司信息由企业账号管理时不写入联系人文件
        /// </summary>
        public bool FiledsHiddenByCompany { get; private set; }

        public string Tip
        {
            get { return this.ToolTip as string; }
            set { this.ToolTip = value; }
        }

        public string DisplayName
        {
            get { return String.IsNullOrEmpty(this.Name) ? this.Key : this.Name; }
        }

        public string MailDisplay
        {
            get { return this.DisplayName + " <" + this.Key + ">"; }
        }

        /// <summary>
        /// 重新计算属性（去掉设置的值）
        /// </summary>
        public void EvaluateProperty(DependencyProperty dpProperty)
        {
            this.ClearValue(dpProperty);
        }

        /// <summary>
        /// 同一联系人已在别处显示时隐藏
        /// </summary>
        public void SetHideByOwner()
        {
            this.SetValue(IsHiddenProperty, true);
        }

        [Obsolete]
        public void HideFiledsByCompany()
        {
            this.FiledsHiddenByCompany = true;
        }

        [Obsolete]
        public void ShowFiledsByCompany()
        {
            this.FiledsHiddenByCompany = false;
        }
    }
}
