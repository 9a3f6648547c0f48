using UnityEngine;

public class CommonUtils : MonoBehaviour {
	
	
	
	// STATIC VARS
	static WWW pProfanityFilterGrabberWWW = null;
	static bool bHaveProfanityList = false;
	static string[] aProfanityList = null;
	static int iProfanityListItems = 0;
	static bool bProfanityListOutDated = false;
	static System.DateTime tProfanityFileTime;
	
	static string sProfanityFile = Application.persistentDataPath + "/Documents/Profanity";
	
	
	// STATIC METHODS
	static string StarCensoredMatch( System.Text.RegularExpressions.Match m )
	{
		// build a string out of "*" of the same length as the CAPTURED string
	    string foo = m.Captures[0].Value;
	    return new string( '*', foo.Length );
	}
	
	
	static public string FilterStringForProfanity( string sSourceString )
	{
		string sRetVal = sSourceString;
		if ( iProfanityListItems > 0 )
		{
			foreach ( string sSearch in aProfanityList )
			{
				sRetVal = System.Text.RegularExpressions.Regex.Replace(
					sRetVal, 
					sSearch, 
					new System.Text.RegularExpressions.MatchEvaluator(StarCensoredMatch), 
					System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant
				);
			}
		}
		
		return sRetVal;
	}
	
	
	static void BuildProfanityListFromString( string sString )
	{
		// Clear existing list of anything
		aProfanityList = null;
		iProfanityListItems = 0;

		aProfanityList = System.Text.RegularExpressions.Regex.Split(sString, "\r\n");
		iProfanityListItems = aProfanityList.Length;
		
		// Sort by Longest first
		for( int c = 0; c < iProfanityListItems; c ++ )
		{
			for( int j = 0; j < iProfanityListItems; j ++ )
			{
				if ( aProfanityList[c].Length > aProfanityList[j].Length )
				{
					string sTemp = aProfanityList[c];
					aProfanityList[c] = aProfanityList[j];
					aProfanityList[j] = sTemp;
				}
			}
			
		}
		
		// Build Regex Patterns, removing any "*" entries
		int newCount = 0;
		for( int c = 0; c < iProfanityListItems; c ++ )
		{
			if ( aProfanityList[c] != "*" )
			{
				aProfanityList[newCount] = ToRegexPattern(aProfanityList[c]);
				newCount ++;		
			}
		}
		
		iProfanityListItems = newCount;
	}
	
	
	static string ToRegexPattern(string wildcardSearch)
	{
	    string regexSearch = System.Text.RegularExpressions.Regex.Escape(wildcardSearch);
		// If we have escaped any of the special characters from %# *?? then we need to go through 
		// On a second pass and convert any found in to tokens for special cases outlined below
	    if ( regexSearch.IndexOf( "\\#" ) != -1 || regexSearch.IndexOf( "\\*" ) != -1 || regexSearch.IndexOf( "\\?\\?" ) != -1)
	    {
	        regexSearch = regexSearch.Replace("\\#", "\\d");
	        regexSearch = regexSearch.Replace("\\*", "[A-Za-z0-9]");
	        regexSearch = regexSearch.Replace("\\?\\?", "[A-Za-z0-9]");
	    }
	
	    return regexSearch;
	}



	static public string WrapTextAtCharCount( string sSourceString, int iCharCount )
	{
		char[] delimiterChars = {' '};

		string[] strings = sSourceString.Split(delimiterChars);
		
		string sRetVal = string.Empty;
		int charCount = 0;

		foreach ( string text in strings )
		{
			if ( charCount + text.Length + 1 <= iCharCount )
			{
				if ( sRetVal == string.Empty )
				{
					sRetVal = text;
				}
				else
				{
					sRetVal += " " + text;
				}
				
				charCount += text.Length + 1;
			}
			else
			{
				sRetVal += "\n" + text;

				charCount = text.Length;
			}
		}
		
		return sRetVal;
	}


	
	public void Init()
	{
	}


	public void Update()
	{
		
		// Check WWW for profanity file has returned text
		if ( pProfanityFilterGrabberWWW != null )
		{
			if ( pProfanityFilterGrabberWWW.error != null )
			{
				pProfanityFilterGrabberWWW = null;
			}
			else if ( pProfanityFilterGrabberWWW.isDone )
			{
				if ( pProfanityFilterGrabberWWW.text.Length > 0 )
				{
					// Reset existing list first
					aProfanityList = null;
					iProfanityListItems = 0;
					
					IOUtil.IOU_OpenFile( sProfanityFile, EIOUMode.IO_WRITE );
					IOUtil.IOU_WriteString( pProfanityFilterGrabberWWW.text );
					IOUtil.IOU_CloseFile();
		
					BuildProfanityListFromString( pProfanityFilterGrabberWWW.text );

					bHaveProfanityList = true;
					bProfanityListOutDated = false;
				}
				
				pProfanityFilterGrabberWWW = null;
			}
		}
		
		
		// If we don't have a list
		if ( !bHaveProfanityList || bProfanityListOutDated )
		{
			// If Profanity List OutDated
			if ( bProfanityListOutDated && SysInfoLibPlugin.SI_IsConnectedToWeb() == 1 )
			{
				if ( pProfanityFilterGrabberWWW == null )
				{
					pProfanityFilterGrabberWWW = new WWW( SysInfoLibPlugin.SI_GetAsynchHostRoot( 0 ) + "profanity" );
				}
			}
			// If List exists locally, load it
			else if ( IOUtil.IOU_FileExists( sProfanityFile ) )
			{
				IOUtil.IOU_OpenFile( sProfanityFile, EIOUMode.IO_READ );
					
				string sProfanityFileText = IOUtil.IOU_ReadString();
				
				IOUtil.IOU_CloseFile();

				BuildProfanityListFromString(sProfanityFileText);

				bHaveProfanityList = true;
				bProfanityListOutDated = false;
			}
			else
			{
				bProfanityListOutDated = true;
			}
		}
	}
	
	
	public void OnApplicationPause( bool bPause )
	{
		if ( bPause == false )
		{
			
			// If no file exists
			if ( !IOUtil.IOU_FileExists( sProfanityFile ) ) 
			{
				bProfanityListOutDated = true;
			}
			else // check date
			{
				System.DateTime tCurrent = System.DateTime.Now;
			
				System.DateTime tProfanityList = IOUtil.IOU_GetFileModificationDateTime(sProfanityFile);
				
				// If 7 days have passed since last modification, refersh
				if ( tCurrent.Subtract( tProfanityList ).Days > 7 )
				{
					bProfanityListOutDated = true;
				}
			}
		}
	}
}
