/*
 * Checks Library's message lookup in the eng, big5 and gb languages. An unknown key comes back as
 * itself, and parameters are filled into the text. An argument starting with = is translated
 * before use. An AppException is shown through its key and arguments, while any other exception
 * keeps its own message.
 */
using System;
using lib.exception;
using lib.util;
using Xunit;

namespace tests
{
	public class LibraryTests
	{
		[Fact]
		public void msgGivesTheTextOfEachLanguage()
		{
			Assert.Equal("Cancel", Library.msg("eng", "Btn.Cancel"));
			Assert.Equal("取消", Library.msg("big5", "Btn.Cancel"));
			Assert.Equal("确定", Library.msg("gb", "Btn.OK"));
		}

		[Fact]
		public void msgShowsAnUnknownKeyAsItself()
		{
			Assert.Equal("No.Such.Key", Library.msg("eng", "No.Such.Key"));
		}

		[Fact]
		public void msgFillsInItsParameters()
		{
			Assert.Equal("The script of A does not compile: B", Library.msg("eng", "Error.ScriptCompile", "A", "B"));
			// =Btn.OK is itself translated to the big5 OK text before being put into the message.
			Assert.Equal("確定 的程式無法編譯: x", Library.msg("big5", "Error.ScriptCompile", "=Btn.OK", "x"));
		}

		[Fact]
		public void getLocalizedStringTranslatesOnlyAnEqualsKey()
		{
			Assert.Equal("確定", Library.getLocalizedString("big5", "=Btn.OK"));
			Assert.Equal("Btn.OK", Library.getLocalizedString("big5", "Btn.OK"));
		}

		[Fact]
		public void getLocalizedExceptionMessageShowsTheKeyOfAnAppException()
		{
			Exception ex=new AppException("Error.ScriptCompile", "X", "bad");
			Assert.Equal("X 的程式無法編譯: bad", Library.getLocalizedExceptionMessage("big5", ex));
			Assert.Equal("plain", Library.getLocalizedExceptionMessage("eng", new Exception("plain")));
		}
	}
}
