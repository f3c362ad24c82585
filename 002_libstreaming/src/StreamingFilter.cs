namespace lib.streaming
{
	using System;
	using System.Collections;
	
	/// <summary>
	/// Base class of all filters.
	/// A filter by default does not listen to any broadcast messages, however, it is possible to add broadcast types through the addBroadcastType methods and remove broadcast types through the <see cref="StreamingFilter.removeBroadcastType"/> method.
	/// 
	/// To accept all broadcast messages add type: ***ALL_MSG***
	/// </summary>
	[Serializable]
	public abstract class StreamingFilter
	{
		
		/// <summary>
		/// Collection of string defining the accepted broadcast types.
		/// </summary>
		private IDictionary broadcastTypes = new Hashtable();

		/// <summary>
		/// Check if a message is relevant.
		/// This method must be implemented by a subclass.
		/// </summary>
		/// <param name="a_obj">a broadcasted object</param>
		/// <result>true if a_obj is relevant, false otherwise</result>
		public abstract bool filter( StreamingMessage a_obj );

		/// <summary>
		/// Add a valid broadcast object type.
		/// If the filter has already been added to a streaming, the filter will be instantly notified when objects of this type are going to be broadcasted.
		/// </summary>
		/// <param name="a_broadcast_type">Fully qualified class name</param>
		protected void addBroadcastType( string a_broadcast_type ) 
		{
			// Once the "***ALL_MSG***" entry is present, any further add throws, including adding
			// the entry itself again. Adding it after other kinds is allowed, and those kinds stay
			// in the table alongside it.
			if ( broadcastTypes.Contains( "***ALL_MSG***" ) )
			{ 
				throw new Exception( "The filter already listens to all messages" );
			}
			// The value is unused; the key alone marks the kind as accepted, so adding the same
			// kind twice leaves one entry. A null kind makes Hashtable throw
			// ArgumentNullException.
			broadcastTypes[ a_broadcast_type ] = null;
		}

		/// <summary>
		/// Add a valid broadcast object type.
		/// If the filter has already been added to a streaming, the filter will be instantly notified when objects of this type are going to be broadcasted.
		/// </summary>
		/// <param name="a_type">Type class</param>
		protected void addBroadcastType( Type a_type ) 
		{
			// A null type throws NullReferenceException here. The key is Type.FullName, so it must
			// match the names callers pass to isListeningBroadcastType.
			addBroadcastType( a_type.FullName );
		}

		/// <summary>
		/// Remove a valid broadcast object type.
		///NOTE: previously broadcasted objects of this type which are still queued might still be notified to the filter!
		/// </summary>
		/// <param name="a_broadcast_type">Fully qualified class name</param>
		protected void removeBroadcastType( string a_broadcast_type ) 
		{
			// Removing a kind that is not present does nothing. Removing "***ALL_MSG***" lets
			// later adds succeed again.
			broadcastTypes.Remove( a_broadcast_type );
		}

		/// <summary>
		/// Remove all valid broadcast object types.
		/// NOTE: previously broadcasted objects of this type which are still queued might still be notified to the filter!
		/// </summary>
		protected void removeAllBroadcastTypes() 
		{
			// This also removes "***ALL_MSG***", leaving a filter that accepts no kind.
			broadcastTypes.Clear();
		}

		/// <summary>
		/// Check if the filter is listening to a particular broadcast type.
		/// </summary>
		/// <param name="a_broadcast_type">Array of fully qualified class names</param>
		/// <result>true if filter is listening to the broadcast type, false otherwise</result>
		public bool isListeningBroadcastType( string[] a_broadcast_type ) 
		{
			// The catch-all entry answers true before the array is read, so a null array is only
			// dereferenced when that entry is absent.
			if ( broadcastTypes.Contains( "***ALL_MSG***" ) )
				return true;

			foreach ( string s in a_broadcast_type )
			{ 
				if ( broadcastTypes.Contains( s ) )
					return true;
			}
			// An empty array yields false.
			return false;
		}

		/// <summary>
		/// List all valid broadcast types.
		/// </summary>
		/// <result>A collection of all fully qualified class names of valid broadcast types</result>
		public ICollection getAllBroadcastTypes() 
		{
			// This returns the live key collection, so it reflects later adds and removes, and
			// changing the types while enumerating it fails.
			return broadcastTypes.Keys;
		}
	}
}
