/*
 * Data tables are parsed once and cached by path, and later calls return the cached object until
 * RemovePersistentDataTable drops it. TMX maps are parsed afresh on every call. Every loader
 * yields null when the asset is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Loads data tables and Tiled maps from the game's Resources folder (paths relative to it, with extension).
public static class LbResource
{
	public enum Type
	{
		AssetData
	}

	public enum Options
	{
		None,
		LoadIfNotFound
	}

	private static Dictionary<string, LbSerializableUnifiedTable> msTables = new Dictionary<string, LbSerializableUnifiedTable>();

	public static LbSerializableUnifiedTable GetPersistentDataTable( string path, Type type, Options options )
	{
		LbSerializableUnifiedTable table;
		// Without LoadIfNotFound an uncached path gives null; a failed load is not cached, so the
		// next call tries again.
		if( !msTables.TryGetValue( path, out table ) && options == Options.LoadIfNotFound ) {
			string text = ReadText( path );
			if( text != null ) {
				table = new LbSerializableUnifiedTable( text );
				msTables[path] = table;
			}
		}

		return( table );
	}

	public static void RemovePersistentDataTable( string path )
	{
		msTables.Remove( path );
	}

	// Fills the target's [LbSerializedData] and [LbSerializedDataReadOnly] fields that the table holds
	public static void UnmarshallData( LbSerializableUnifiedTable table, object target )
	{
		// Only public instance fields are filled, matched to JSON keys by exact name; fields the
		// table lacks keep their values.
		foreach( FieldInfo field in target.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) ) {
			JToken value;
			if( (field.IsDefined( typeof(LbSerializedData), true ) || field.IsDefined( typeof(LbSerializedDataReadOnly), true ))
				&& table.mTable.TryGetValue( field.Name, out value ) ) {
				field.SetValue( target, value.ToObject( field.FieldType ) );
			}
		}
	}

	public static TMXJson.TMXMap LoadTMXMap( string path, Type type )
	{
		string text = ReadText( path );
		if( text == null ) {
			return( null );
		}

		return( JsonConvert.DeserializeObject<TMXJson.TMXMap>( text ) );
	}

	private static string ReadText( string path )
	{
		// Resources.Load takes paths without an extension: "Levels/level01.json" becomes
		// "Levels/level01".
		TextAsset asset = Resources.Load<TextAsset>( Path.ChangeExtension( path, null ) );
		if( asset == null ) {
			return( null );
		}

		return( asset.text );
	}
}
