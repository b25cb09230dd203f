/*
 * Helpers for a PDF417 encoder that share state through the class's fields. HandleTextString and
 * ScanSmallNumbers split the input text in m_texti into typed nodes. SetupErrorLevels,
 * SetupRowsAndColumns and PerformPadding choose the error level and matrix shape, and fill the
 * codeword array rs_codewords. The character classifiers map bytes to text-mode flags and indexes.
 * PrepareOutput sizes its buffer from m_bitColumns and m_codeRows, so SetupRowsAndColumns and
 * SetupNumberOfBitsColumn must run before it.
 */
using System;
using System.Linq;

using System.ComponentModel;


namespace PelriNex.BarcodeFonts2D
{
	/// <summary>
	/// Summary description for PDF417.
	/// </summary>
	public partial class PDF417:IDisposable
	{
		#region private function
		/// <summary>
		/// Splits inText[lastP, currentPosition) into runs of printable bytes (tab, CR, LF,
		/// 0x20..0x7E) and other bytes, and adds a node of type 1 or 2 for each run. For example
		/// "AB" followed by byte 1, over 0..3, adds (1,0,2) and then (2,2,3). An empty range
		/// returns at once and leaves lastP unchanged.
		/// </summary>
		void HandleTextString(nodeList  list , ref int lastP, int currentPosition)
		{
		    sbyte checkbit;
			sbyte[] inText;
			int bit,curBit ;
			int k,c,endold;
			int j;

			inText = m_texti;
				
			c=lastP ;
			endold = currentPosition;


			if (c == endold)
				return;

			// Because the bytes are sbyte, values of 0x80 and above are negative and so fall into
			// the non-printable class.
			checkbit = inText[c];
			if (checkbit == 9 || checkbit == 13 || checkbit == 10 
				|| (checkbit >= 0x20 && checkbit < 0x7f))
				bit = 1;
			else
				bit = 0;
			k = c + 1;

			if (k < endold)
			{
				do
				{
					checkbit = inText[k];
					if (checkbit == 9 || checkbit == 13 || checkbit == 10 
						|| (checkbit >= 0x20 && checkbit < 0x7f))
						curBit = 1;
					else
						curBit = 0;
					// When the class changes, the run [c, k) is flushed and a new run starts at k.
					if (curBit != bit)
					{
						j = 1;
						if (bit == 1)
							j = 0;
						NodelistAdd(list, j + 1, c, k);
						c = k;
						bit = curBit;
					}
					++k;
				} while (k < endold);
			}
			// Flushes the last open run up to endold, so every byte of the range ends up in
			// exactly one node.
			j = 1;
			if (bit == 1)
				j = 0;
			 NodelistAdd(list, j + 1, c, endold);

			lastP = endold;
		}
		/// <summary>
		/// Succeeds only when the whole text is 8 to 12 bytes long and every byte is an ASCII
		/// digit. It then adds one type-0 node covering the text and returns 1; any other text
		/// returns 0 and adds nothing.
		/// </summary>
		int ScanSmallNumbers(nodeList list)
		{
			sbyte [] inText = m_texti ;
			int c = 0;
			int totalLen;

			totalLen = m_lenText;
			if (totalLen >= 8 && totalLen < 13)
			{
				sbyte isnumber = 1;
				c = 0;
				if (0 < totalLen)
				{
					do
					{
						sbyte checknum = inText[c];
						if (checknum < 0x30 || checknum > 0x39)
							isnumber = 0;
						++c;
					} while (c < totalLen);
				}
				if (isnumber == 1)
				{
					NodelistAdd(list, 0, 0, totalLen);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Writes codeword 900 into numpad slots starting at cwPtr and advances cwPtr past them. A
		/// zero or negative count writes nothing.
		/// </summary>
		void PerformPadding(int numpad)
		{
			int c , k ;
			c=cwPtr ;
			k = numpad;
			if (numpad > 0)
			{
				do
				{
					rs_codewords[c] = 900; // add padding codeword 900
					++c;
					k--;
				} while (k > 0);
			}
			cwPtr = c;
		}
		
		/// <summary>
		/// In auto mode the level comes from m_lenCodewords: below 41 gives 2, below 161 gives 3,
		/// below 321 gives 4, otherwise 5. The result is then clamped to 0..maximumError, so 100
		/// codewords with a maximum of 2 yields 2.
		/// </summary>
		void SetupErrorLevels(int maximumError)
		{
			int total;

			if (m_autoErrorLevels == 1)
			{
				total = m_lenCodewords;
				
				if (total < 41)
				{
					m_errorLevel = 2;
				}
				else if (total < 161)
				{
					m_errorLevel = 3;
				}
				else if (total >= 161 && total < 321)	/* OK we can do error level 4 */
				{
					m_errorLevel = 4;
				}
				else
				{
					m_errorLevel = 5;
				}
			}
			if (m_errorLevel < 0)
			{
				m_errorLevel = 0;
			}
			if (m_errorLevel > maximumError)
			{
				m_errorLevel = maximumError;
			}
		
		}
	/*
	* Function : SetupRowsAndColumns
	*
	* Description : setup rows and column for pdf417 code
	*
	* Input :  total - total number of codewords
	*          lengthError - total byte for error correction codes
	* Ouput :  m_codeRows , m_codeColumns
	*
	* Minimum rows = 3
	*
	*/		
		int SetupRowsAndColumns(int total, int lengthError)
		{
			// Auto mode picks total/21+1 columns, clamped to 1..30, then enough rows for the
			// codewords, with at least 3. For example, 100 codewords gives 5 columns and 99/5+1 =
			// 20 rows. Auto mode always returns 0. Manual mode returns 1 when the rows exceed 90
			// or the grid exceeds 928 cells.
			int codewords = total;
			int c,r,k;


			if (m_autoColumns == 1)
			{
				int tempcol;
				
				tempcol = codewords / 21 + 1;
				m_codeColumns  = tempcol;
				if (tempcol < 1)
				{
					m_codeColumns = 1;
				}
				if (m_codeColumns > 30)
				{
					m_codeColumns = 30;
				}
				int workf ;

				workf=codewords - 1;
				r =  workf / m_codeColumns+ 1;
				m_codeRows = r;
				if (r < 3) // must >=3 Rows
				{
					m_codeRows = 3;
				}
				if (m_codeRows > 90)
				{
					m_codeRows = 90;
					// With rows capped at 90, the column count is recomputed so that 90 rows can
					// hold all the codewords.
					m_codeColumns =  workf / 90 + 1;
				}
				if (m_codeRows * m_codeColumns > 928)
				{
					// If the grid still exceeds 928 cells, it falls back to a fixed 29 by 32 grid.
					m_codeColumns = 29;
					m_codeRows = 32;
				}
			}
			else
			{
				if (m_codeColumns < 1)
				{
					m_codeColumns = 1;
				}
				if (m_codeColumns > 30)
				{
					m_codeColumns = 30;
				}
				k = m_codeColumns;
				r =  ( codewords - 1) / k + 1;
				m_codeRows  = r; 
				if (r < 3) // must >=3 Rows
				{
					m_codeRows = 3;
				}
				c = m_codeRows;
				if (c > 90)
				{
					return 1;
				}
				if (c * k > 928)
				{
					return 1;
				}
			}
			return 0;
		}
		void SetBitsLocationToNewRow(int currentrow)
		{
			// `*` binds tighter than `<<`, so this is the row stride in bytes times the row,
			// converted to bits. For example, 154 bit columns gives a 20-byte stride, so row 2
			// starts at bit 320.
			m_bitPtr = ((m_bitColumns - 1) / 8 + 1) * currentrow << 3;
		}
		


		#endregion

		// getter/setter
		void SetText(sbyte[] text) { this.m_texti = text; }
		sbyte[] GetText() { return (m_texti ); }
		void SetTextLength(int len) { this.m_lenText = len; }
		int GetTextLength() { return (m_lenText); }
		void SetTruncate(int value) { this.m_truncate = value; }
		int GetTruncate() { return (m_truncate); }
		void SetBitsColumn(int value) { this.m_bitColumns = value; }
		int GetBitsColumn() { return (m_bitColumns); }
		void SetRows(int value) { this.m_codeRows = value; }
		int GetRows() { return (m_codeRows); }
		void SetColumns(int value) { this.m_codeColumns = value; }
		void SetCodewordLength(int len) { this.m_lenCodewords = len; }
		int GetCodewordLength() { return (m_lenCodewords); }
		void SetErrorLevel(int level) { this.m_errorLevel = level; }
		void SetBitsLocation(int location) { this.m_bitPtr = location; }
		int GetBitsLocation() { return (m_bitPtr); }
		void SetOutput(sbyte[] arraychar) { this.m_outBits = arraychar; }
		sbyte[] GetOutput() { return (m_outBits); }
		void SetStringOutput(string value) { this.m_output = value; }
		string GetStringOutput() { return (m_output); }


		
		/// <summary>
		/// Casting c-65 to uint turns values below 'A' into large numbers, so one comparison tests
		/// 65..90.
		/// </summary>
		static int UPPERALPHA(sbyte c)
		{
			if (((uint)(-65 + c)) <= 25)
				return 1;
			return 0;
		}
		
		static int LOWERALPHA(sbyte c)
		{
			if ( ((uint)(-97 + c)) <= 25)
				return 1;
			return 0;
		}
		
		/// <summary>
		/// Returns the character's index in the punctuation set, or -1 if it is not in that set.
		/// </summary>
		static int Get_Punctuation_Value(sbyte c)
		{
			switch (c)
			{
				case 59:
					return 0;
				case 60:
					return 1;
				case 62:
					return 2;
				case 64:
					return 3;
				case 91:
					return 4;
				case 92:
					return 5;
				case 93:
					return 6;
				case 95:
					return 7;
				case 96:
					return 8;
				case 126:
					return 9;
				case 33:
					return 10;
				case 13:
					return 11;
				case 9:
					return 12;
				case 44:
					return 13;
				case 58:
					return 14;
				case 10:
					return 15;
				case 45:
					return 16;
				case 46:
					return 17;
				case 36:
					return 18;
				case 47:
					return 19;
				case 34:
					return 20;
				case 124:
					return 21;
				case 42:
					return 22;
				case 40:
					return 23;
				case 41:
					return 24;
				case 63:
					return 25;
				case 123:
					return 26;
				case 125:
					return 27;
				case 39:
					return 28;
				default:
					return -1;
			}
		}
		
		/// <summary>
		/// Returns the character's index in the mixed set, where digits map to 0..9, or -1 if it is
		/// not in that set.
		/// </summary>
		static int Get_MixedSet_Value(sbyte c)
		{
			switch (c)
			{
				case 48:
					return 0;
				case 49:
					return 1;
				case 50:
					return 2;
				case 51:
					return 3;
				case 52:
					return 4;
				case 53:
					return 5;
				case 54:
					return 6;
				case 55:
					return 7;
				case 56:
					return 8;
				case 57:
					return 9;
				case 38:
					return 10;
				case 13:
					return 11;
				case 9:
					return 12;
				case 44:
					return 13;
				case 58:
					return 14;
				case 35:
					return 15;
				case 45:
					return 16;
				case 46:
					return 17;
				case 36:
					return 18;
				case 47:
					return 19;
				case 43:
					return 20;
				case 37:
					return 21;
				case 42:
					return 22;
				case 61:
					return 23;
				case 94:
					return 24;
				default:
					return -1;
			}
		}
		//cant find strchr define in C# name it as mystrchr()
		static int  mystrchr(sbyte[] set, sbyte c)
		{

			int count=0;
			int setLen= set.Length;
			while (count < setLen)
			{
				if (set[count] == c)
					return count;

				++count;
			}

			return (-1); // nomatch
		}
		
		/// <summary>
		/// Returns set flags: 2 for upper, 4 for lower, 14 for space (the upper, lower and mixed
		/// flags combined), 8 for mixed, 16 for punctuation, 24 for both mixed and punctuation, and
		/// 32 for none. An idx at or past the array's last element returns 0.
		/// </summary>
		int DetermineTextType(sbyte[] text, int idx)
		{
			sbyte checkchar;
			int isP, isM;
			if (idx >= text.Length - 1)
			{
				return 0;
			}
			checkchar = text[idx] ;
			if (UPPERALPHA(checkchar) == 1)
			{
				return 2;
			}
			if (LOWERALPHA(checkchar) == 1)
			{
				return 4;
			}
			if (text[idx] == 32)
			{
				return 14;
			}
			isP = Get_Punctuation_Value(checkchar) ;
			
			isM =Get_MixedSet_Value(checkchar);
		
			if (isM == -1)
			{
				if (isP == -1)
				{
					return 32;
				}
			}
			else
			{
				// The value 24 is given only when both sets assign the same index, for example ','
				// at 13 in each. A character in both sets with different indexes returns 8.
				if (isM == isP && isP != -1)
				{
					return 24;
				}
				else
				return 8;
			}
			return 16;
		}
		
		/// <summary>
		/// Letters give 0..25 and space gives 26. Reading the byte as unsigned makes bytes of 0x80
		/// and above yield 128..255 rather than negative values.
		/// </summary>
		int DetermineTextValue(sbyte[] text, int idx)
		{
			sbyte checkchar;
			int isP, isM, anci;

			if (idx >= text.Length - 1)
			{
				return 0;
			}
			anci = (byte)text[idx];
			checkchar = (sbyte)anci;
			if (UPPERALPHA(checkchar) == 1)
			{
				return anci - 65;
			}
			if (LOWERALPHA(checkchar) == 1)
			{
				return anci - 97;
			}
			if (anci == 32)
			{
				return 26;
			}
			isP =Get_Punctuation_Value(checkchar);
			isM = Get_MixedSet_Value(checkchar);
			// The mixed-set index takes precedence over the punctuation index, and a character in
			// no set gives its byte value, which follows a byte shift.
			if (isM == -1)
			{
				if (isP == -1)
				{
					return anci;
				}
			}
			else
			{
				if (isM == isP && isP != -1)
				{
					return isM;
				}
				else return isM;
			}
			return isP;
		}

			/// <summary>
			/// Returns the highest level L from 1 to 8 for which remain is at least 2^(L+1). For
			/// example, 100 gives 5 because 64 is the first threshold that 100 reaches. A remain
			/// below 4 gives 0.
			/// </summary>
			int maxPossibleErrorLevel(int remain)
			{
				int errorlevel = 8;
				int check = 512;
				do
				{
					if (remain >= check)
						return (errorlevel);
					
					errorlevel--;
					check >>= 1;
				} while (errorlevel > 0);
				return 0;
			}

		/// <summary>
		/// Each data column adds 17 bit columns, plus a fixed 69 in full mode or 35 in truncated
		/// mode. For 5 columns that is 154 or 120. Any other m_truncate value leaves m_bitColumns
		/// as it was.
		/// </summary>
		void SetupNumberOfBitsColumn()
		{
			if (m_truncate == 0)
			{
				m_bitColumns = m_codeColumns * 17 + 69;
			}
			else if (m_truncate == 1)
			{
				m_bitColumns = m_codeColumns * 17 + 35;
			}
		}
		
		void PrepareOutput()
		{
			int count; 
			// The buffer holds one byte-aligned stride per row, the same stride that
			// SetBitsLocationToNewRow uses.
			sbyte [] outBits = new sbyte  [((m_bitColumns - 1)/ 8 + 1)  * m_codeRows];
			m_outBits = outBits;
			count = 0;
			if (0 < outBits.Length)
			{
				do
				{
					m_outBits[count] = 0 ;
					++count;
				} while (count <m_outBits.Length);
			}
		}

		
	
		/// <summary>
		/// Appends num bits of codeword to m_output as '0' and '1' characters, most significant bit
		/// first. It starts at bit 16 when num is 17 and at bit 17 otherwise, then advances
		/// m_bitPtr by num. m_output must be non-null, or Insert throws.
		/// </summary>
		void OutputBits(int num, int codeword)
		{
			int checkbit;
			int count;
			int ptr;

			if (num == 17)
				checkbit = 0x10000;
			else
				checkbit = 0x20000;

			ptr = m_bitPtr;
			count = ptr;
			if (ptr < ptr + num)
			{
				do
				{
					if ((checkbit & codeword) != 0)
					{
						m_output = m_output.Insert(m_output.Length, "1");
					}
					else
					{
						m_output = m_output.Insert(m_output.Length, "0");
					}
					checkbit >>= 1;
					++count;
				} while (count < m_bitPtr + num);
			}

			m_bitPtr += num;
		}


		#region "dispose"
			// from dispose pattern
			protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.initcalled == 1)
				{
					m_text =null;
					if (this.m_outBits != null)
					{
						m_outBits =null;
					}
				}
			}
		}
		
		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
		}
	#endregion
	}
}
