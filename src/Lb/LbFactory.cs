/*
 * Maps each key to a creator for one concrete subtype, so Create(key) builds a new product of the
 * type registered under that key. Register must run before Create. Keys are kept sorted, which
 * sets the order GetKey uses.
 */
using System;
using System.Collections.Generic;

public class LbFactory<KeyType, GeneralProduct>
{
	private delegate GeneralProduct CreateFunctor();

	private SortedList<KeyType, CreateFunctor> m_mapProducts = new SortedList<KeyType,CreateFunctor>();

	//////////////////////////////////////////
	public LbFactory() {}

	public int GetRegisteredItemCount()
	{
		if( m_mapProducts != null ) {
			return( m_mapProducts.Count );
		}

		return( 0 );
	}

	public KeyType GetKey( int index )
	{
		if( m_mapProducts != null && index < m_mapProducts.Count ) {
			return( m_mapProducts.Keys[index] );
		}

		return( default(KeyType) );
	}

	public void Register<SpecificProduct>( KeyType key ) where SpecificProduct : GeneralProduct, new()
	{
		if( m_mapProducts != null ) {
			var method = new CreateFunctor( Creator<SpecificProduct> );
			// SortedList.Add throws ArgumentException if the key is already registered.
			m_mapProducts.Add( key, method );
		}
	}

	public GeneralProduct Create( KeyType key )
	{
		// The SortedList indexer throws KeyNotFoundException for a key that was never registered.
		CreateFunctor method = m_mapProducts[key];
		return( method() );
	}

	private GeneralProduct Creator<SpecificProduct>() where SpecificProduct : GeneralProduct, new()
	{
		SpecificProduct defaultValForRefType = default(SpecificProduct);
		SpecificProduct product;

		// For a class type, default is null, so a new instance is built. A struct type returns its
		// zeroed default instead.
		if( defaultValForRefType != null ) {
			product = defaultValForRefType;
		}
		else {
			product = Activator.CreateInstance<SpecificProduct>();
		}

		return( product );
	}
}
