/*
 * Tests type-based listening in StreamingFilter. A subclass exposes the protected add and remove
 * calls and filters each message by its runtime type name.
 */
using System;
using lib.streaming;
using Xunit;

namespace tests
{
	public class StreamingFilterTests
	{
		private class TypeFilter : StreamingFilter
		{
			public override bool filter(StreamingMessage a_obj)
			{
				// Listens when the message's full type name is among the registered types.
				return isListeningBroadcastType(new string[]{a_obj.GetType().FullName});
			}
			public void add(string a_type) { addBroadcastType(a_type); }
			public void remove(string a_type) { removeBroadcastType(a_type); }
		}

		[Fact]
		public void filterListensOnlyToItsTypes()
		{
			TypeFilter f=new TypeFilter();
			Assert.False(f.filter(new StreamingMessage()));
			f.add(typeof(StreamingMessage).FullName);
			Assert.True(f.filter(new StreamingMessage()));
			Assert.False(f.isListeningBroadcastType(new string[]{"Other"}));
		}

		[Fact]
		public void allMessagesTypeTakesEveryTypeAndRefusesLaterAdds()
		{
			TypeFilter f=new TypeFilter();
			// The all-messages marker accepts any type, and adding another type while the marker
			// is set throws; removing the marker restores normal matching.
			f.add("***ALL_MSG***");
			Assert.True(f.isListeningBroadcastType(new string[]{"Any"}));
			Assert.Throws<Exception>(() => f.add("Other"));
			f.remove("***ALL_MSG***");
			Assert.False(f.isListeningBroadcastType(new string[]{"Any"}));
			f.add("Other");
			Assert.True(f.isListeningBroadcastType(new string[]{"Other"}));
		}
	}
}
