/*
 * Holds the player's money, items and avatars in static fields and persists them via PlayerPrefs:
 * Load reads the keys "money", "avatars" and "items", and Save writes them back as an int and JSON
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerParams
{
	public static ProtectedParameter Money = new ProtectedParameter( 0 );
	public static ArrayList Items = new ArrayList();
	public static ArrayList Avatars = new ArrayList();

	public static void Load()
	{
		// With no stored "money" key, the player starts with 100.
		Money.Value = PlayerPrefs.GetInt( "money", 100 );

		string s = PlayerPrefs.GetString( "avatars");
		Debug.Log(s);
		if ( !String.IsNullOrEmpty( s ) )
		{
			var a = ( MiniJSON.jsonDecode( s ) );
			// The decoded value is cast to ArrayList, so the stored JSON must be an array; its
			// entries are appended after any already in the list.
			if (a != null)
			Avatars.AddRange((ArrayList)a);
		}

		s = PlayerPrefs.GetString( "items");
		Debug.Log(s);
		if ( !String.IsNullOrEmpty( s ) )
		{
			Debug.Log(s);
			var a =( MiniJSON.jsonDecode( s ) );
			if (a != null)
			Items.AddRange((ArrayList) a);
		}
	}

	public static void Save()
	{
		Debug.Log(MiniJSON.jsonEncode(Items));
		PlayerPrefs.SetString( "items",  MiniJSON.jsonEncode(Items));

		Debug.Log(MiniJSON.jsonEncode(Avatars));
		PlayerPrefs.SetString( "avatars", MiniJSON.jsonEncode(Avatars));
		PlayerPrefs.SetInt( "money", Money.Value);
	}

}
