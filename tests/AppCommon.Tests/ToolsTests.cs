/*
 * Tests AppCommon.Tools against the main database and the start file. It covers the error log row,
 * FTP settings, the start_info round trip, GB2312 length limits and MD5 hex text.
 */
using System;
using System.Data;
using System.IO;
using AppCommon.Tools;
using DevExpress.XtraEditors;
using H2.DataBase.Dba;
using Xunit;

namespace AppCommon.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ErrorToolWritesARowWithTheUserAndTime()
        {
            MainDb.Create("create table SYS_ERROR_LOG(LOG_TIME text, MODULE_NAME text, OPERATE_IP text, OPERATOR text, ERROR_MSG text)");
            GlobalInfo.employee_id = "E7";

            // The message's apostrophes must come back unchanged in ERROR_MSG.
            new ErrorTool(typeof(ToolsTests)).WriteError("can't open 'a.txt'");

            DataRow row = DbaShort.Select("select * from SYS_ERROR_LOG").dataset.Tables[0].Rows[0];
            // The module name is the full name of the type given to ErrorTool.
            Assert.Equal("AppCommon.Tests.ToolsTests", row["MODULE_NAME"]);
            Assert.Equal("E7", row["OPERATOR"]);
            Assert.Equal("can't open 'a.txt'", row["ERROR_MSG"]);
            Assert.NotEqual("", row["OPERATE_IP"]);
            // LOG_TIME is text that DateTime.Parse reads back within a minute of now.
            Assert.InRange(DateTime.Parse((string)row["LOG_TIME"]), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void FtpInfoReadsTheSettingsOrGivesNullWhenTheQueryFails()
        {
            MainDb.Create(
                "create table sys_system_cfg(para_name text, para_value text)",
                "insert into sys_system_cfg values('file_url', 'ftp://files'), ('ftp_user', 'mes')");
            Ftp_Info ftp = Ftp_Info.get();
            Assert.Equal("ftp://files", ftp.server);
            Assert.Equal("mes", ftp.user_id);
            // No ftp_pwd row exists, so the password reads as "" rather than null.
            Assert.Equal("", ftp.pwd);

            // Without sys_system_cfg the query fails, and get gives null.
            MainDb.Create();
            Assert.Null(Ftp_Info.get());
        }

        [Fact]
        public void StartInfoRoundTripsThroughItsFile()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "start_info.txt");
            // The file is deleted first, so Get gives null and IsLocalLogin is false.
            File.Delete(file);
            Assert.Null(start_info.Get());
            Assert.False(GlobalInfo.IsLocalLogin());

            start_info info = new start_info();
            info.cur_zt = "zt2";
            // local_login "YES" is what makes IsLocalLogin true below.
            info.local_login = "YES";
            start_info.Set(info);

            start_info read = start_info.Get();
            Assert.Equal("zt2", read.cur_zt);
            // A field never set reads back as "".
            Assert.Equal("", read.last_zt);
            Assert.True(GlobalInfo.IsLocalLogin());

            // A later Set with only one field keeps the stored others.
            start_info later = new start_info();
            later.last_zt = "zt1";
            // Only last_zt is set this time, yet cur_zt and local_login keep their stored values.
            start_info.Set(later);
            read = start_info.Get();
            Assert.Equal("zt1", read.last_zt);
            Assert.Equal("zt2", read.cur_zt);
            Assert.True(GlobalInfo.IsLocalLogin());
        }

        [Fact]
        public void PageValidateCapsGb2312Bytes()
        {
            PageValidate validate = new PageValidate();
            // In GB2312 each Chinese character takes 2 bytes, so "ab中文" is 2 + 4 = 6 bytes: longer
            // than 5, but not longer than 6.
            Assert.True(validate.IsLongerMaxLength("ab中文", 5));
            Assert.False(validate.IsLongerMaxLength("ab中文", 6));
            // An empty string with a limit of 0 is not longer.
            Assert.False(validate.IsLongerMaxLength("", 0));

            BaseEdit edit = new BaseEdit();
            edit.Name = "remark";
            validate.SetMaxLength(edit, 4);
            edit.Text = "中文";
            // "中文" is exactly 4 bytes and is accepted. Adding "a" makes 5 bytes, so that change is
            // refused and the text stays "中文".
            edit.Text = "中文a";
            Assert.Equal("中文", edit.Text);
        }

        [Fact]
        public void Md5GivesLowercaseHex()
        {
            // The 16-byte digest is written as 32 lowercase hex digits.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", AppCommon.Security.MD5.GetMd5String("abc"));
        }
    }
}
