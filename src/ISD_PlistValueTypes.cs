/// <summary>
/// Supported Types in ISD_Plist and Important for a Correct Serialization Process
/// </summary>
public enum ISD_PlistValueTypes{
	/// <summary>
	/// String is 0 and the default. Dictionary is 5. Append new members rather than reorder.
	/// </summary>
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
}
