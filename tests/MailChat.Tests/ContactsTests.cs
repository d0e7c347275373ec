using System.Collections.Generic;
using System.Data;
using System.Linq;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class ContactsTests
    {
        private static MCApiState.User AddUser(string strMail, string strName, string strDepartmentId = null)
        {
            MCApiState.User user = ServerFixture.AddUser(strMail);
            user.Name = strName;
            user.DepartmentId = strDepartmentId;
            user.Title = strDepartmentId == null ? null : "工程师";
            return user;
        }

        private static bool StoredContact(string strMail, string strName)
        {
            DataTable dtMail = DBHelper.ExecuteDataTable("SELECT * FROM Mail WHERE Mail = '" + strMail + "'");
            return dtMail.Rows.Count == 1 && (string)dtMail.Rows[0]["Name"] == strName && DBHelper.GetBoolean(dtMail.Rows[0], "IsContact");
        }

        [Fact]
        public void TheDirectoryFromContactEISBuildsTheCompanyItsDepartmentsAndStaff()
        {
            string strRd = ServerFixture.State.AddDepartment("c1.test", "研发部");
            string strFront = ServerFixture.State.AddDepartment("c1.test", "前端组", strRd);
            AddUser("boss@c1.test", "老板");
            AddUser("zhang@c1.test", "张三", strFront);
            Assert.True(ServerFixture.Login("boss@c1.test").Success);

            MCCompany.Instance.GetContact();
            AddUser("li@c1.test", "李四", strRd);
            MCCompany.Instance.GetServerContact();

            MCDepartment mcdRd = MCDepartment.AllDepartment[strRd];
            MCMail mcmZhang = MCMail.AllMail["zhang@c1.test"];
            Assert.Equal("c1.test", MCCompany.Instance.Name);
            Assert.Same(mcdRd, MCDepartment.AllDepartment[strFront].Parent);
            Assert.Equal(new[] { "li@c1.test", "zhang@c1.test" }, mcdRd.GetStaffMail().Select(m => m.Mail).OrderBy(m => m));
            Assert.Equal(new[] { "研发部", "前端组" }, mcmZhang.Company.EISAllDepartment);
            Assert.Equal("工程师", mcmZhang.Company.EISTitle);
            Assert.Same(MCCompany.Instance, MCCompany.Instance.GetStaff(MCMail.AllMail["boss@c1.test"]).Parent);
            Assert.Equal(new[] { mcdRd }, new SqlDepartmentStorage().SelectLike("研发部"));
        }

        [Fact]
        public void MailContactsAreStoredReadBackAndGroupedFromAToZAndByCompany()
        {
            AddUser("me@c2.test", "我").Mails.Add("alice@mail.c2other.test");
            AddUser("wang@c2.test", "王五", ServerFixture.State.AddDepartment("c2.test", "市场部"));
            MailTalk.Login.LoginOAInstance login = ServerFixture.Login("me@c2.test");
            Assert.True(login.Success);
            MCCompany.Instance.GetContact();
            MCMail mcmWang = MCMail.AllMail["wang@c2.test"];
            MCMail mcmAlice = MCMail.CreatMCMail("alice@mail.c2other.test");
            mcmAlice.Name = "Alice";
            foreach (MCMail mcmMail in new[] { mcmWang, mcmAlice })
            {
                mcmMail.IsContact = true;
                mcmMail.IsImportant = mcmMail == mcmWang;
                mcmMail.RefreshMCMail();
            }
            ContactsWait.Until(() => StoredContact("wang@c2.test", "王五") && StoredContact("alice@mail.c2other.test", "Alice"), "contacts stored");
            MCMail mcmOut;
            MCMail.AllMail.TryRemove("alice@mail.c2other.test", out mcmOut);

            MCMailContactManage.Instance.RefreshMails();

            MCMailContactManage mcmcManage = MCMailContactManage.Instance;
            Assert.Equal("Alice", mcmcManage.Groups.Single(g => g.Text == "A").Mails.Single(c => c.Mail.Mail == "alice@mail.c2other.test").Mail.Name);
            Assert.Contains(mcmcManage.Groups.Single(g => g.Text == "W").Mails, c => c.Mail == mcmWang);
            Assert.Equal(new[] { mcmWang }, mcmcManage.CompanyGroups.Single(g => g.Text == "c2.test").Mails.Select(c => c.Mail));
            Assert.Contains(mcmcManage.ImportantGroups[0].Mails, c => c.Mail == mcmWang);
            Assert.Same(mcmcManage.GetMailContact(mcmWang).Mail, mcmWang);
            Assert.Equal(new[] { MCMail.AllMail["me@c2.test"], MCMail.AllMail["alice@mail.c2other.test"] }, login.Account.MyMails.Select(c => c.Mail));
        }

        [Fact]
        public void PersonalContactsComeFromPersonalContactAsync()
        {
            MCApiState.User user = AddUser("p@c3.test", "个人");
            AddUser("friend@c3friends.test", "赵六");
            user.Sessions["friend@c3friends.test"] = new JObject { ["id"] = "friend@c3friends.test", ["type"] = 0 };
            Assert.True(ServerFixture.Login("p@c3.test").Success);

            MCPersonalContactManage.Instance.GetContact();

            MCPersonalContactGroup mcpcgGroup = MCPersonalContactGroup.AllDepartment["c3friends.test"];
            MCMail mcmFriend = mcpcgGroup.GetStaffMail().Single();
            Assert.Same(MCPersonalContactManage.Instance, mcpcgGroup.Parent);
            Assert.Equal("赵六", mcmFriend.Name);
            Assert.True(mcmFriend.IsContact);
            Assert.Equal(new[] { mcmFriend }, MCPersonalContactManage.Instance.GetMailFilter("zl", 10));
            MCContact mccFriend = (MCContact)MCPersonalContactManage.Instance.Childs.OfType<MCPersonalContactGroup>().Single(g => g.Name == "c3friends.test").Childs.Single();
            Assert.Same(mcmFriend, mccFriend.Mail);

            MCPersonalContactManage.Instance.GetContact();
            Assert.Same(mccFriend, mcpcgGroup.Childs.Single());
            user.Sessions.Remove("friend@c3friends.test");
            MCPersonalContactManage.Instance.GetContact();
            Assert.Empty(mcpcgGroup.GetStaffMail());
            Assert.Empty(MCPersonalContactManage.Instance.GetMailFilter("zl", 10));
        }

        [Fact]
        public void TheFilterFindsContactsByPinyinNameAndDomain()
        {
            MCMail mcmZhang = MCMail.CreatMCMail("zhangsan@c4.test");
            mcmZhang.Name = "张三";
            MCMail mcmLi = MCMail.CreatMCMail("lisi@c4other.test");
            mcmLi.Name = "李四";
            mcmZhang.IsContact = mcmLi.IsContact = true;

            Assert.Equal(new[] { mcmZhang }, new SqlMailStorage().SelectLike("zs", 10 * 3).Where(m => m.Domain.StartsWith("c4")));
            Assert.Equal(new[] { mcmZhang }, MCMail.GetFilter("zhangs", 10).Where(m => m.Domain.StartsWith("c4")));
            Assert.Equal(new[] { mcmLi }, MCMail.GetFilter("李", 10).Where(m => m.Domain.StartsWith("c4")));
            Assert.Equal(new[] { mcmLi }, MCMail.GetFilter("c4other", 10));
        }

        [Fact]
        public void AContactEditIsStored()
        {
            MCMail mcmMail = MCMail.MCMailFromMail("edit@c5.test");
            mcmMail.Name = "新名字";
            mcmMail.IsContact = true;
            mcmMail.RefreshMCMail();
            mcmMail.IsImportant = true;
            mcmMail.RefreshMCMail();
            MCMail mcmOut;
            MCMail.AllMail.TryRemove("edit@c5.test", out mcmOut);

            MCMail mcmRead = MCMail.MCMailFromMail("edit@c5.test");

            Assert.NotSame(mcmMail, mcmRead);
            Assert.Equal("新名字", mcmRead.Name);
            Assert.True(mcmRead.IsImportant);
        }
    }
}
