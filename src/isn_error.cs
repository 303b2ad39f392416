/*
 * Holds an error code and description, given directly or parsed from a "code|description" string.
 */
using UnityEngine;

public class ISN_Error  {
	
	
	protected int _Code;	
	protected string _Description;
	
	public ISN_Error( int code, string description) {
		_Code = code;
		_Description = description;
	}
	
	
	public ISN_Error(string errorData) {		
		// For example, "5|Timeout" gives code 5 and description "Timeout"; without a separator or
		// a numeric code, this constructor throws.
		string[] data = errorData.Split("|"[0]);
		_Code = System.Convert.ToInt32(data[0]);
		_Description = data[1];		

	}
	
	//--------------------------------------
	// GET / SET
	//--------------------------------------

	public int Code {
		get {
			return _Code;
		}
	}
	
	public string Description {
		get {
			return _Description;
		}
	}
	
}
