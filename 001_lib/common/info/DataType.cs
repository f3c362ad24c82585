namespace lib.info
{
	/// <summary>
	/// The kind of value a control or column holds.
	/// </summary>
	public enum DataType
	{
		STRING,
		_STRING,
		CHAR,
		INT,
		NUMBER,
		DATE,
		DATETIME,
		BOOLEAN,
		// the spellings the screens' check boxes and grid column styles also use
		None,
		String,
		VarChar,
		DateTime
	}
}
