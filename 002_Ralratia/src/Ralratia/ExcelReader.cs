//====================================================================================================
//EditorРРЗЮ ЕЧОюРжДТ EXCELMAKERИІ РаРЛМі РжДТ ХЌЗЁНК
//====================================================================================================

using System;
using System.Globalization;
using System.IO;
using Ionic.Zlib;
using UnityEngine;

namespace Ralratia
{
	/// <summary>
	/// Holds a table read from a gzip-compressed, tab-separated text asset. The first two fields
	/// give the row count and the column count, and the cells follow in row-major order.
	/// </summary>
	public class ExcelReader
	{
		public int	RowsCount	{ get; set;}
		public int	ColumnsCount{ get; set;}

		private string[,]	_data;
		
		public ExcelReader()
		{
		}

		/// <summary>
		/// Loads the TextAsset by resource path, parses it with the other overload, then destroys
		/// the asset because the parsed strings are already held in _data.
		/// </summary>
		public bool LoadAsset( string asset )
		{
			TextAsset ta = Resources.Load( asset ) as TextAsset;
			bool ret = LoadAsset( ta );
			UnityEngine.Object.Destroy( ta );
			return ret;
		}

		/// <summary>
		/// Always returns true; malformed counts or too few fields throw instead. For example,
		/// "2\t3\ta\tb\t_nil\t..." gives 2 rows and 3 columns, and cell (0,2) stays null.
		/// </summary>
		public bool LoadAsset( TextAsset ta )
		{
			MemoryStream ms = new MemoryStream( ta.bytes );
			GZipStream zs = new GZipStream( ms, CompressionMode.Decompress );
            TextReader tr = new StreamReader( zs );
            
			int i = 0;
			// Only tabs separate fields, so any other character, including a line break, stays
			// inside a cell.
			string[] values = tr.ReadToEnd().Split( '\t' );
			// БлРкМ§
			RowsCount = Convert.ToInt32( values[i++] );
			// ЙйРЬЦЎМ§
			ColumnsCount = Convert.ToInt32( values[i++] );
			
			_data = new string[ RowsCount, ColumnsCount ];
			for ( int row = 0; row < RowsCount; row++ )
			{
				for ( int col = 0; col < ColumnsCount; col++ )
				{
					string str = values[i++];
					if ( str != "_nil" )
					{
						_data[row, col] = str;
					}
				}
			}
            
			tr.Close();
			zs.Close();
			ms.Close();
			
			return true;
		}
		
		/// <summary>
		/// ЙЎРк ЙнШЏ
		/// </summary>
		public string GetString( int iRow, int iColumn )
		{
			// Only the upper bounds are checked. An out-of-range cell returns an empty string, but
			// a cell stored as "_nil" returns null.
			if ( iRow >= RowsCount || iColumn >= ColumnsCount )
				return string.Empty;

			return _data[iRow, iColumn];
		}
		
		/// <summary>
		/// КЮЕПМвМіСЁ ЙнШЏ
		/// </summary>
		public float GetFloat( int iRow, int iColumn )
		{
			if ( iRow >= RowsCount || iColumn >= ColumnsCount )
				return 0;
			
			if ( null == _data[iRow, iColumn] )
				return 0;
			
			// The invariant culture makes "1.5" parse the same way whatever the device locale is.
			return Convert.ToSingle( _data[iRow, iColumn], CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// СЄМі ЙнШЏ
		/// </summary>
		public int GetInt( int iRow, int iColumn )
		{
			// Rounds up: 2.1 gives 3, -2.5 gives -2, and a missing cell gives 0.
			float temp = this.GetFloat( iRow, iColumn );
			return Mathf.CeilToInt( temp );
		}

		/// <summary>
		/// bool ЙнШЏ
		/// </summary>
		public bool GetBoolean( int iRow, int iColumn )
		{
			if ( iRow >= RowsCount || iColumn >= ColumnsCount )
				return false;

			// Matches "true" in any letter case; every other value, including null, gives false.
			if ( null != _data[iRow, iColumn] && "TRUE" == _data[iRow, iColumn].ToUpper() )
				return true;

			return false;
		}
	}
}
