/*
 * Lists the node kinds a contact tree item can take; None comes first, so it is the default zero
 * value.
 */
namespace MailChat
{
    public enum ContactTreeViewItemType
    {
        None, Company, Mail, Group
    }
}
