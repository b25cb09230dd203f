/*
 * Turns an input string into a PDF417 symbol drawn as text. Init checks and copies the input into
 * a byte array, and executeBar builds the codewords. OpenString splits the text into numeric, text
 * and byte segments, assemble compacts them into rs_codewords, and executeBar then picks an error
 * level and grid, pads, and appends Reed–Solomon check codewords. Output renders every row as a
 * string of '0'/'1' bits in m_output, which Encode folds into letters. cwPtr is the shared write
 * cursor into rs_codewords, and slot 0 holds the length descriptor. A nonzero m_error left by Init
 * makes Encode return an empty string.
 */
using System;

namespace PelriNex.BarcodeFonts2D
{
	public partial class PDF417 : IDisposable
	{   
		/// <summary>
		/// Maps levels 0 to 8 to their coefficient tables, and any other value falls back to level
		/// 0's table. The length of the returned table is the number of check codewords
		/// RSCorrection appends.
		/// </summary>
		int[] RS_ERR_LVL(int level) {
			switch(level)
			{
			case 0:
				return RS_ERR_LVL0;
			case 1:
				return RS_ERR_LVL1;
			case 2:
				return RS_ERR_LVL2;
			case 3:
				return RS_ERR_LVL3;
			case 4:
				return RS_ERR_LVL4;
			case 5:
				return RS_ERR_LVL5;
			case 6:
				return RS_ERR_LVL6;
			case 7:
				return RS_ERR_LVL7;
			case 8:
				return RS_ERR_LVL8;
			}
			return RS_ERR_LVL0;
		}

		static int[] RS_ERR_LVL0;
		static int[] RS_ERR_LVL1;
		static int[] RS_ERR_LVL2;
		static int[] RS_ERR_LVL3;
		static int[] RS_ERR_LVL4;
		static int[] RS_ERR_LVL5;
		static int[] RS_ERR_LVL6;
		static int[] RS_ERR_LVL7;
		static int[] RS_ERR_LVL8;

		/// <summary>
		/// Indexed as [cluster][codeword value]. The low 17 bits of each entry are a row pattern,
		/// read from bit 16 downward by OutputDataCodeWords.
		/// </summary>
		static int[][] CHARACTER_PATTERN_TABLE;
		
		static int PDF_STOP_TRUNCATE_PATTERN;
		static int PDF_STOP_PATTERN;
		static int PDF_START_PATTERN;
		static int PDF_START_CODE_SIZE;
		static int PDF_STOP_TRUNCATE_SIZE;
		static int PDF_STOP_TRUNCATE_SIZE_EXACT;
		static int PDF_STOP_SIZE;
		static int PDF_ALPHA;
		static int PDF_LOWER;
		static int PDF_MIXED;
		static int PDF_PUNCTUATION;
		static int PDF_ISBYTE;
		static int PDF_TEXT_MODE;
		static int PDF_BYTE_MODE;
		static int PDF_NUMERIC_MODE;
		static int PDF_INITIALIZATION;
		static int PDF_TERMINATOR;
		static int PDF_MACRO_OPTIONAL;
		static int PDF_BYTE_MODE_6;
		static int PDF_UD_ECI;
		static int PDF_GP_ECI;
		static int PDF_CS_ECI;
		static int PDF_MACRO_PDF;
		static int PDF_MOD;
		static int PDF_MAX_DATA_CODEWORDS;
		/// <summary>
		/// Set to 1 by Init for over-long input, or to executeBar's result when that reports
		/// overflow. Encode refuses to draw while it is above zero.
		/// </summary>
		int m_error;
		String m_clearString;
		int initcalled;
		int m_rows;
		String m_returnString;
		/// <summary>
		/// Zero-terminated signed-byte copy of the verified input, aliased by m_texti. Characters
		/// 128 to 255 are stored as negative values.
		/// </summary>
		sbyte[] m_text;
		/// <summary>
		/// Text-compaction control values. Values below 30 are sub-mode latches and shifts whose
		/// meaning depends on the current sub-mode, so PDF_PS and PDF_PAL can share 29. 913 is the
		/// single-byte shift codeword.
		/// </summary>
		int PDF_BYTESHIFT;
		int PDF_PS;
		int PDF_PAL;
		int PDF_PL;
		int PDF_LL;
		int PDF_AS;
		int PDF_ML;
		int PDF_AL;
		/// <summary>
		/// Holds 928 codewords. Slot 0 is the length descriptor, data starts at slot 1, and padding
		/// and then check codewords follow.
		/// </summary>
		int[] rs_codewords;
		int cwPtr;
		int m_autoColumns;
		int m_autoErrorLevels;
		sbyte[] m_texti;
		int m_lenText;
		int m_truncate;
		int m_errorLevel;
		int m_codeRows;
		int m_codeColumns;
		int m_lenBits;
		int m_bitColumns;
		int m_lenCodewords;
		String m_output;
		int m_bitPtr;
		sbyte[] m_outBits;

		/// <summary>
		/// Passes 0 rows. cols and errorLevel go by ref, so Init's chosen values land only in this
		/// constructor's parameter copies.
		/// </summary>
		public PDF417( String csInputMessage, int cols, int errorLevel, int truncate ) 
		{
			m_clearString="00000000";
			this.initcalled=0; 
			this.m_error=0;
			Init(csInputMessage, 0, ref cols, ref errorLevel, truncate);
		}

		/// <summary>
		/// New instance of the PDF417 class
		/// A PDF417 barcode instantiated with this constructor uses default settings of -
		///  A row count of 3, an automatic column count, an automatic error correction level, and NO data truncation.
		/// </summary>
		public PDF417() 
		{
			m_clearString="00000000";
			this.initcalled = 0;
			this.m_error = 0;
			int colnum, errnum;

			errnum = 0;
			colnum = -1;
			// errnum (0) fills the cols slot and colnum (-1) fills the errorLevel slot, which
			// selects automatic columns and an automatic error level.
			Init("12345678", 3, ref errnum, ref colnum, 0);	
		}

		private void Destroy() 
		{
			if (1 == this.initcalled)
			{
				this.m_text = null;
				if (null != this.m_outBits) this.m_outBits = null;
			}
		}

		/// <summary>
		/// Determines whether the input data length provided to the constructor was acceptable  
		/// </summary>
		/// <returns>Integer value indicating whether the input data is acceptable</returns>
		public int LengthExceeded() 
		{
			// m_error becomes 1 both for input over the length limit and when executeBar reports
			// codeword overflow, so either case yields 1.
			return m_error == 1 ? 1 : 0;
		}

		/// <summary>
		/// Get the PDF417 barcode's data column number
		/// </summary>
		/// <returns>Integer specifying the PDF417 barcode's data column number</returns>
		public int GetColumns() 
		{
			return m_codeColumns;
		}

		/// <summary>
		/// Get the error correction level being used by the PDF417 barcode
		/// </summary>
		/// <returns>Integer error correction level</returns>
		public int GetErrorLevel() 
		{
			return m_errorLevel;
		}


		/// <summary>
		/// Encode the barcode
		/// </summary>
		/// <returns>String containing the encoded character data</returns>
		public String Encode() 
		{
			if(m_error>0) 
			{
				return "";
			}
			m_returnString="";
			DrawBarPattern();
			return m_returnString;
		}

		/// <summary>
		/// In strict mode it only validates: it throws for characters above 255 or for empty input,
		/// and otherwise returns m_clearString. Non-strict mode drops characters above 255 and cuts
		/// the result to 2710 characters. Empty input is replaced by m_clearString, so an empty
		/// message encodes as "00000000".
		/// </summary>
		String Verify(String input, int strict) 
		{
			String csOutputMessage;
			int i;
			int inputLength = input.Length;

			if(strict == 1) 
			{
				for (i = 0; i < input.Length; i++) 
				{
					if (input[i] > 255) throw new Net.PelriNex.BarcodeFontsStandard2D.BarcodeException(4);
				}
				if (inputLength == 0) throw new Net.PelriNex.BarcodeFontsStandard2D.BarcodeException(2);
				return this.m_clearString;
			}
			if (inputLength == 0) return this.m_clearString;
			csOutputMessage = "";
			for (i = 0; i < input.Length; i++)
			{
				if (input[i] <= 255)
				{
					csOutputMessage = csOutputMessage.Insert(csOutputMessage.Length, input.Substring(i, 1));
				}
			}
			if (csOutputMessage.Length > 2710)
			{
				csOutputMessage = csOutputMessage.Remove(2710, csOutputMessage.Length - 2710);
			}
			return csOutputMessage;
		}

		/// <summary>
		/// Resets per-encode state. The automatic column and error-level flags default to 1 here,
		/// and Init overrides them afterwards.
		/// </summary>
		void implinit() 
		{
			this.rs_codewords = new int[928];
			this.m_autoColumns = 1;
			this.m_autoErrorLevels = 1;
			this.PDF_BYTESHIFT = 913;
			this.PDF_PS = 29;
			this.PDF_PAL = 29;
			this.PDF_PL = 25;
			this.PDF_LL = 27;
			this.PDF_AS = 27;
			this.PDF_ML = 28;
			this.PDF_AL = 28;
			this.m_outBits = null;
			this.m_lenBits = 0;
			this.m_truncate = 0;
			this.m_lenText = -1;
			this.m_texti = null;
		}

		void cleanup() 
		{	
			if (this.m_outBits != null)	this.m_outBits = null; 
		}

		/// <summary>
		/// Returns 1 when segment compaction or grid sizing fails, and 0 after the bit rows are
		/// built. The two level loops each pick the highest level L whose 2&lt;&lt;L check
		/// codewords still fit in the free space. For example, with 20 data codewords on a 10×5
		/// grid, 30 are free: 30 is below 512 down to 32, so the loop settles on level 3, which
		/// needs 16 check codewords, and padding is 50−16−20 = 14.
		/// </summary>
		int executeBar() 
		{
			int k, l, n;
			int level, threshold, available, totalCodewords;
			nodeList list = new nodeList();

			// Same setup as NodelistInit: one preallocated slot, but size 0.
			list.capacity = 1;
			list.size = 0;
			list.parray = new listElement[1];
			OpenString(list);
			k = assemble(m_texti, list);
			if (k == 1)
			{
			    return 1;
			}
			list.parray = null;
			this.m_lenCodewords = this.cwPtr;
			// cwPtr started at 1, so this count includes slot 0 itself.
			this.rs_codewords[0] = this.m_lenCodewords;

			level = 8;
			threshold = 512;
			available = 928 - this.m_lenCodewords;
			while (level > 0 && available < threshold)
			{
				level--;
				threshold = threshold >> 1;
			}
			SetupErrorLevels(level);
			// Check codewords for the chosen level. For example, level 2 gives 2<<2 = 8.
			n = (2 << this.m_errorLevel);
			k = SetupRowsAndColumns(this.m_lenCodewords + n, n);
			if (k == 1)
			{
			    return 1;
			}
			totalCodewords = (this.m_codeColumns * this.m_codeRows);
			l = this.m_lenCodewords;

			level = 8;
			threshold = 512;
			available = totalCodewords - l;
			while (level > 0 && available < threshold)
			{
				level--;
				threshold = threshold >> 1;
			}
			// Recomputed from the real grid capacity, which overwrites any level set earlier,
			// including one given by the caller.
			this.m_errorLevel = level;
			this.cwPtr = l;
			PerformPadding(totalCodewords - (2 << level) - this.m_lenCodewords);
			this.m_lenCodewords = this.cwPtr;
			// The descriptor is set before RSCorrection, so it covers itself, the data and the
			// padding but not the check codewords.
			this.rs_codewords[0] = this.m_lenCodewords;
			this.RSCorrection();
			this.Output();
			return 0;
		}

		int GetAutoColumns() 
		{
		    return this.m_autoColumns;
		}

		void SetAutoColumns(int value)
		{
			this.m_autoColumns = value;
		}
		int GetAutoErrorLevels() 
		{
		    return this.m_autoErrorLevels;
		}

		void SetAutoErrorLevels( int value)
		{
			this.m_autoErrorLevels = value;
		}

		/// <summary>
		/// cols 0 selects automatic columns, and a positive value fixes the column count, capped at
		/// 30. A negative value keeps implinit's automatic default. errorLevel -1 means automatic;
		/// any other value is fixed here and is clamped later by RSCorrection if it falls outside 0
		/// to 8.
		/// </summary>
		void Init( String csInputMessage, int rows, ref int cols, ref int errorLevel, int truncate)
		{       
			csInputMessage = Verify( csInputMessage, 0 );
			this.initcalled = 1;
			implinit();
			// One extra slot holds a terminating zero. Each char is narrowed to sbyte, so
			// CompactByte casts back to byte to recover 128 to 255.
			this.m_text = new sbyte[csInputMessage.Length + 1];
			for (int i = 0; i < csInputMessage.Length; i++) 
			{
				this.m_text[i] = (sbyte)csInputMessage[i];
			}
			this.m_text[csInputMessage.Length] = 0;
			this.m_texti = this.m_text;

			int value = cols;
			if (0 == value)
				this.m_autoColumns = 1;
			else
				if (value > 0)
			{
				this.m_autoColumns = 0;
				value = cols;
				this.m_codeColumns = value;
				if (value < 1)
					this.m_codeColumns = 1;
				else
					if (value > 30)
					this.m_codeColumns = 30;
			}
			this.m_rows = rows;
			value = errorLevel;
			if (value != -1)
			{
				this.m_errorLevel = value;
				this.m_autoErrorLevels = 0;
			}
			this.m_truncate = truncate;
			if (csInputMessage.Length > 5240) 
			{
				this.m_error = 1;
			} 
			else 
			{
				this.m_lenText = csInputMessage.Length;
				this.m_error = executeBar();
				// Writes the values actually chosen back through the ref parameters.
				cols = m_codeColumns;
				errorLevel = m_errorLevel;
			}
		}
		
		/// <summary>
		/// Resets only the clear string, the init flag and the error flag, and leaves all encoding
		/// state untouched.
		/// </summary>
		void Init()
		{
			this.m_clearString="00000000";
			initcalled=0;
			m_error=0;
		}

		/// <summary>
		/// Draw the PDF417 barcode in the form of a string.
		/// Every three bit rows are combined into one line of the letters A to H, each line ending with a line feed.
		/// </summary>
		void DrawBarPattern() 
		{
			int i;
			int rowPointer;

			String csTemp = m_output;
		
			sbyte t3;
			sbyte t2, t1;
			int limit;
			// Number of bit rows in m_output. Rows are consumed in bands of three.
			limit = csTemp.Length / m_bitColumns;

			for (rowPointer = 0; rowPointer < limit; rowPointer += 3)
			{
				for (i = 0; i < m_bitColumns; i++)
				{
					// t1 is row r, t3 is row r+1 and t2 is row r+2. Positions past the end of
					// m_output count as '0' (48).
					if (m_bitColumns * rowPointer + i < csTemp.Length)
						t1 = (sbyte)csTemp[m_bitColumns * rowPointer + i];
					else
						t1 = 48;

					if ((rowPointer + 2) * m_bitColumns + i < csTemp.Length)
						t2 = (sbyte)csTemp[(rowPointer + 2) * m_bitColumns + i];
					else
						t2 = 48;

				
					if ((rowPointer + 1) * m_bitColumns + i < csTemp.Length)
						t3 = (sbyte)csTemp[(rowPointer + 1) * m_bitColumns + i];
					else
						t3 = 48;

					// The letter is 'A' + 4·t1 + 2·t3 + t2. For example, bits 1,0,1 down a column
					// give 'F'.
					if (48 == t1) 
					{
						if (48 == t3) 
						{
							if (48 == t2) 
								m_returnString = m_returnString + "A";
							else 
								if (49 == t2) 
									m_returnString = m_returnString + "B";
						} 
						else 
						{
							if (49 == t3) 
							{
								if (48 == t2) 
									m_returnString = m_returnString + "C";
								else 
									if (49 == t2) 
										m_returnString = m_returnString + "D";
							}
						}
					} 
					else 
					{
						if (49 == t1) 
						{
							if (48 == t3) 
							{
								if (48 == t2) 
									m_returnString = m_returnString + "E";
								else 
									if (49 == t2) 
										m_returnString = m_returnString + "F";
							} 
							else 
							{
								if (49 == t3) 
								{
									if (48 == t2) 
										m_returnString = m_returnString + "G";
									else 
										if (49 == t2) 
											m_returnString = m_returnString + "H";
								}
							}
						}
					}
				}
				m_returnString = m_returnString + "\n";
			}
		}

		/// <summary>
		/// Rounds halves toward zero and anything above a half away from zero. For example, 2.5
		/// gives 2, 2.6 gives 3 and −2.6 gives −3.
		/// </summary>
		int roundVal( double fval )
		{
			int Is_neg = 0;
			if (fval < 0) 
			{
				Is_neg = 1;
				fval = -fval;
			}				

			int tval = (int)fval;
			double fraction = fval - tval;

			if ( (Math.Abs(fraction) > 0.5)  &&  (tval >= 0) )
				++tval;

			return (Is_neg == 1) ? -tval : tval;
		}

		void NodelistInit( nodeList list)
		{
			list.capacity = 1 ;
			list.size = 0 ;
			list.parray = new listElement[1] ;
		}

		void NodelistFree( nodeList list)
		{
			list.parray = null;
		}

		/// <summary>
		/// Grows the array by exactly one slot on every add, copying the old entries, so capacity
		/// always equals the new size. length is stored as end − start.
		/// </summary>
		void NodelistAdd( nodeList list, int texttype, int start, int end)
		{
			int j;
			listElement[] final;
			int icap;

			icap = list.size;
			icap = icap + 1;
			list.capacity = icap;
			final = new listElement[icap];        
			j = 0 ;
			if (0 < icap-1)
			{
				do
				{
					final[j] = list.parray[j];
				} while (++j < list.size);
			}
			list.parray = final; 
			list.parray[list.size] = new listElement() ;
			list.parray[list.size].texttype = texttype;
			list.parray[list.size].length = end - start;
			list.parray[list.size].start = start;
			list.parray[list.size].end = end;
			list.size++;
		}

		/// <summary>
		/// Returns null for any index outside 0 to size−1.
		/// </summary>
		listElement NodelistGet( nodeList list, int idx)
		{
			return idx >= list.size || idx < 0 ? null : list.parray[idx];
		}

		/// <summary>
		/// Builds a one-smaller array without the entry at idx, shifting later entries down by one.
		/// An out-of-range idx leaves the list unchanged.
		/// </summary>
		void NodelistRemove( nodeList list, int idx)
		{
			int j, k;
			int size;
			listElement[] final;

			size = list.size;
			if (idx < size && idx >= 0)
			{
				if (size > 0)
				{
					int icap = size - 1;
					list.capacity = icap;
					final = new listElement[icap];
			   
					j = 0;
					if (0 < idx) 
					{ 
						do 
						{
							final[j] = list.parray[j];
						} while (++j < idx);
					}
					k = idx + 1;
					if (k < list.size)
					{
						do 
						{
							final[k - 1] = list.parray[k];
						} while (++k < list.size);
					}
					list.parray = final; 
					list.size--;
				}
			}
		}

		/// <summary>
		/// Each row is written as a fixed 17-bit pattern, the left row indicator and that row's
		/// data codewords. Untruncated rows then get the right indicator and a fixed 18-bit
		/// pattern, while truncated ones get a single bit. n carries across rows, so rs_codewords
		/// is read in row-major order starting at slot 0.
		/// </summary>
		void Output() 
		{
			int k;
			int currentrow;
			int codewordTableIndex;

			m_output = "";

			int n = 0;
			SetupNumberOfBitsColumn();
			PrepareOutput();
			// output the rows
			currentrow = 0;
			if (0 < this.m_codeRows)
			{
				do 
				{
					k = this.m_bitColumns - 1;
					// Row offset in whole bytes. For example, 120 bit columns gives (119/8+1) = 15
					// bytes per row, so row 2 starts at 15·2·8 = 240.
					this.m_bitPtr = ((k / 8 + 1) * currentrow) << 3;
					// The rows cycle through the three pattern clusters 0, 1 and 2.
					codewordTableIndex = currentrow % 3;
					OutputBits(17, 130728);
					OutputLeftSideCodeWord(currentrow, codewordTableIndex);
					OutputDataCodeWords(ref n, codewordTableIndex);
					// A m_truncate value other than 0 or 1 emits nothing after the data codewords.
					if (m_truncate == 1)
					{
						OutputBits(1, 131072);
					}
					else if (m_truncate == 0)
					{
						OutputRightSideCodeWord(currentrow, codewordTableIndex);
						OutputBits(18, 260649);
					}
				currentrow++;
				} while (currentrow < this.m_codeRows);
			}
		}
		
		/// <summary>
		/// Row indicator value: each block of three rows adds 30. Cluster 0 carries (rows−1)/3,
		/// cluster 1 carries 3·errorLevel + (rows−1)%3, and cluster 2 carries columns−1. For
		/// example, with 10 rows and level 3, row 4 is cluster 1: 30 + 9 + 0 = 39.
		/// </summary>
		void OutputLeftSideCodeWord( int currentrow, int codewordTableIndex ) 
		{
			int pattern=0;
			int blocks;
			int expression;

			blocks=(currentrow/3)*30;
			if(codewordTableIndex==0) 
			{
				expression = ((this.m_codeRows - 1) / 3);
				expression += blocks; 
				pattern = CHARACTER_PATTERN_TABLE[0][expression];
			} 
			else
			{
				if(codewordTableIndex==1) 
				{
					expression = ((this.m_codeRows - 1 ) % 3);
					expression += this.m_errorLevel * 3 + blocks;
					pattern = CHARACTER_PATTERN_TABLE[1][expression];
				} 
				else 
				{
					if(codewordTableIndex==2) 
					{
						expression = this.m_codeColumns + blocks - 1; 
						pattern = CHARACTER_PATTERN_TABLE[2][expression];
					}
				}
			}
			OutputBits(17,pattern);
		}

		/// <summary>
		/// Uses the same three row-indicator values as the left side, rotated across clusters:
		/// columns−1 in cluster 0, (rows−1)/3 in cluster 1, and the error-level term in cluster 2.
		/// </summary>
		void OutputRightSideCodeWord( int currentrow, int codewordTableIndex ) 
		{
			int pattern=0;
			int blocks;
			int expression;

			blocks=(currentrow/3)*30;
			if(codewordTableIndex==0) 
			{
				expression = this.m_codeColumns + blocks - 1; 
				pattern = CHARACTER_PATTERN_TABLE[0][expression];
			} 
			else
			{
				if(codewordTableIndex==1) 
				{
					expression = (this.m_codeRows - 1) / 3 + blocks;
					pattern = CHARACTER_PATTERN_TABLE[1][expression];
				} 
				else 
				{
					if(codewordTableIndex==2) 
					{
						expression = ((this.m_codeRows - 1 ) % 3);
						expression += this.m_errorLevel * 3 + blocks;
						pattern = CHARACTER_PATTERN_TABLE[2][expression];
					}
				}
			}
			OutputBits(17,pattern);
		}

		/// <summary>
		/// Emits one pattern per column from the current row's cluster, 17 characters each, most
		/// significant bit first. codewordsLocation is advanced by ref so the next row continues
		/// where this one stopped.
		/// </summary>
		void OutputDataCodeWords(ref int codewordsLocation, int codewordTableIndex ) 
		{
			int i, j;
			int bitsArray;
			int start;
			int k=0;
			if (0 < m_codeColumns)
			{
				do
				{
					bitsArray = CHARACTER_PATTERN_TABLE[codewordTableIndex][rs_codewords[codewordsLocation]];
					i = 65536;
					start = this.m_bitPtr;   
					j = start; 
					if (j < start + 17)
					{
						do 
						{
							if ((i & bitsArray) != 0)
							{
								m_output = m_output.Insert(m_output.Length, "1");
							}
							else
							{
								m_output = m_output.Insert(m_output.Length, "0");
							}
							i = i >> 1;
						} while (++j < this.m_bitPtr + 17);
					}
					this.m_bitPtr = this.m_bitPtr + 17;
					codewordsLocation++;
				} while (++k < m_codeColumns);
			}
		}
		

		/// <summary>
		/// Divides the codewords in slots 0 to m_lenCodewords−1 by the generator coefficients
		/// modulo 929, using array as the remainder register. The remainder is negated (929 − c,
		/// with zero left as 0) and appended from its highest term downward. The codeword count
		/// then grows by the table length.
		/// </summary>
		void RSCorrection() 
		{
			int c;
			int[] array;
			int i;
			int j, k, temp;
			int[] errLevel;
			int tableSize;


			if (m_errorLevel < 0 || m_errorLevel > 8)
			{
				this.m_errorLevel = 0;
			}

			errLevel = RS_ERR_LVL(m_errorLevel);
			tableSize = errLevel.Length;
			array = new int[tableSize];
			i = 0;
			if (i < tableSize)
			{
				do
				{
					array[i] = 0;
				} while (++i < tableSize);
			}

			i = 0;
			if (i < m_lenCodewords )
			{
				do 
				{
					temp = rs_codewords[i] + array[tableSize - 1];
					j = tableSize - 1;
					if (j >= 0)
					{
						do 
						{
							if (j == 0)
							{
								// Adding 929 before the subtraction keeps each term non-negative.
								// The following % 929 turns an exact 929 back into 0.
								array[0] = 929 - errLevel[0] * temp % 929;
							}
							else
							{
								array[j] = 929 - errLevel[j] * temp % 929 + array[j - 1];
							}
							array[j] = array[j] % 929;
						} while (--j >= 0);
					}
				} while (++i < m_lenCodewords);
			}
			k = 0;
			j = tableSize - 1;
			if (j >= 0)
			{
				do 
				{
					c = array[j];
					if (c != 0)
					{
						array[j] = 929 - c;
					}
					rs_codewords[this.m_lenCodewords + k] = array[j];
					k++;
				} while (--j >= 0);
			}
			this.m_lenCodewords = this.m_lenCodewords + tableSize;
		}

		/// <summary>
		/// Estimates numeric-mode codewords: 15 for each full 44-digit group, plus digits/3 + 1 for
		/// a partial group. For example, 50 digits give 15 + 2 + 1 = 18. Returns 1 when cwPtr plus
		/// that estimate exceeds 926.
		/// </summary>
		int EncodeNumberWillExceedLength( int length) 
		{
			int j;
			int segs, rems;

			segs = length / 44;
			rems = segs * 15;
			j = length - (segs * 44);
			if (j == 0)
			{
				j = rems;
			}
			else
			{
				j = (rems + (j / 3) + 1);
			}
			return this.cwPtr + j > 926 ? 1 : 0;
		}

		/// <summary>
		/// Estimates five codewords per six bytes and one per leftover byte. For example, 14 bytes
		/// give 14 − 2 = 12, which is 2·5 + 2.
		/// </summary>
		int EncodeByteWillExceedLength( int length) 
		{
			return length - length / 6 + this.cwPtr > 926 ? 1 : 0;
		}

	
		/// <summary>
		/// Called for a character outside the current sub-mode. Mode bits are 2 alpha, 4 lower, 8
		/// mixed and 16 punctuation. It latches when the target mode will persist, or when the next
		/// two characters also belong to it for punctuation or for capitals after lowercase;
		/// otherwise it emits a one-character shift. Lowercase reaches alpha through mixed, so ML
		/// is written before AL.
		/// </summary>
		void HandleSwitchMode(sbyte[] text, int[] dest, int texttype, int v, ref int mode, ref int ptr, ref int k)
		{
			switch (mode)
			{
				case 2:
				    if ((texttype & 4) != 0)
					{
					    dest[ptr] = PDF_LL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
						mode = 4;
					}
					else if ((texttype & 8) != 0)
				    {
					    dest[ptr] = PDF_ML;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
						mode = 8;
					}
				    else if ((DetermineTextType(text ,k+2) & DetermineTextType(text ,k+1) & 16) != 0)
					{
					    dest[ptr] = PDF_ML;
					    ptr++;
					    dest[ptr] = PDF_PL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 16;
					}
					else 
				    {
					    dest[ptr] = PDF_PS;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					}
				break;
				
				case 4:
				    if ((texttype & 2) != 0)
				    {
					    if ((DetermineTextType(text ,k+2) & DetermineTextType(text ,k+1) & 2) != 0)
					    {
						    dest[ptr] = PDF_ML;
						    ptr++;
						    dest[ptr] = PDF_AL;
						    ptr++;
							dest[ptr] = v;
						    ptr++;
						    mode = 2;
					    }
					    else
					    {
						    dest[ptr] = PDF_AS;
						    ptr++;
							dest[ptr] = v;
						    ptr++;
					    }
				    }
				    else if ((texttype & 8) != 0)
				    {
					    dest[ptr] = PDF_ML;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 8;
				    }
				    else if ((DetermineTextType(text ,k+2) & DetermineTextType(text ,k+1) & 16) != 0)
				    {
					    dest[ptr] = PDF_ML;
					    ptr++;
					    dest[ptr] = PDF_PL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 16;
				    }
					else 
				    {
					    dest[ptr] = PDF_PS;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
				    }			
				break;
				
				case 8:
				    if ((texttype & 4) != 0)
				    {
					    dest[ptr] = PDF_LL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 4;
				    }
				    else if ((texttype & 2) != 0)
				    {
					    dest[ptr] = PDF_AL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 2;
				    }
				    else if ((DetermineTextType(text ,k+2) & DetermineTextType(text ,k+1) & 16) != 0)
				    {
					    dest[ptr] = PDF_PL;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
					    mode = 16;
				    }
					else 
				    {
					    dest[ptr] = PDF_PS;
					    ptr++;
						dest[ptr] = v;
					    ptr++;
				    }
				break;

				// Leaving punctuation only emits a latch back to alpha. Stepping k back makes the
				// caller's loop process the same character again in alpha mode.
				case 16:
				    dest[ptr] = PDF_PAL;
				    ptr++;
				    mode = 2;
				    k = k - 1;
				break;
			}
		}

		/// <summary>
		/// Collects base-30 values in array, then packs each pair a,b into one codeword 30·a+b; for
		/// example, 3 and 7 give 97. Byte-shifted characters occupy an aligned pair (913, byte)
		/// that is copied as two full codewords. An odd total is padded with PS. Returns 1 without
		/// writing anything when cwPtr plus the codeword count would pass 926.
		/// </summary>
		int CompactText( sbyte[] text, int start, int length) 
		{
			int i, j, l, c, currentByte, type, value, sum, k ;
			int[] array = new int[10480];
			int mode = 2;
			currentByte = 0;
			sum = 0;
			i = 0;
			if (i < array.Length)
			{
				do
				{
					array[i] = 0;
				} while (++i < array.Length);
			}
			k = start + length;
			l = start;
			if (start < k)
			{
				do 
				{
					type = DetermineTextType(text, l);
					value = DetermineTextValue(text, l);
					if ((type & mode) != 0)
					{
						array[currentByte] = value;
						currentByte++;
					}
					else if ((type & 32) != 0)
				    {
					    // Pads to an even position so that 913 starts a pair and the packing loop
					    // sees it as a value of 30 or more. In punctuation the pad is PAL and the
					    // mode falls back to alpha.
					    if ((currentByte & 1) != 0)
				        {
						    int extasciimode, temp;
						    extasciimode = mode & 16; 
						    if (extasciimode != 0) 
							    temp = PDF_PAL; 
						    else 
							    temp = PDF_PS;

						    array[currentByte] = temp;
				            currentByte++;
						    if (extasciimode != 0) 
							    mode = 2;
				        }
					    array[currentByte] = PDF_BYTESHIFT;
					    currentByte++;
					    array[currentByte] = value;
					    currentByte++;
						// Each byte shift fills two slots but produces two whole codewords. Adding
						// 2 more makes (sum + currentByte)/2 count it correctly.
						sum += 2;

                    }
					else
				    {
					    HandleSwitchMode(text, array, type, value, ref mode, ref currentByte, ref l);
				    }
				} while (++l < k);
			}
			if ((currentByte & 1) != 0)
			{
				array[currentByte] = PDF_PS;
				currentByte++;
			}
			c = sum + currentByte;
			c = (c / 2) + this.cwPtr;
			if (c > 926)
			{
				return 1;
			}
			else
			{
				i = 0;
				if (i < currentByte)
				{
					do 
					{
						j = array[i];
						i++;
						// Only 913 can reach 30 here, because sub-mode values stay below 30.
						if (j >= 30)
						{
							rs_codewords[this.cwPtr] = j;
							this.cwPtr++;
							this.rs_codewords[this.cwPtr] = array[i];
							this.cwPtr++;
						}
						else
						{
							rs_codewords[this.cwPtr] = j * 30 + array[i];
							this.cwPtr++;
						}
						i++;
					} while (i < currentByte);
				}
				return 0;
			}
		}

		/// <summary>
		/// Splits the digits into groups of up to 44. Each group is a decimal number with a leading
		/// 1, converted to base 900 in digits/3 + 1 codewords, most significant first. For example,
		/// "123" starts as [0,1] and becomes 1123, stored as [1,223].
		/// </summary>
		void CompactNumber(sbyte[] text, int start, int length) 
		{
			int c, j;
			int i;
			int k;
			int local = 0;
			int end = start + length;
			local = start;
			if (start < end)
			{
				int tmp;
				var k1 = end - start;
				do 
				{
					tmp = k1;
					if (k1 >= 44)
						tmp = 44;
					c = tmp / 3;
					i = this.cwPtr;
					if (i < c + this.cwPtr + 1)
					{
						do 
						{
							rs_codewords[i] = 0;
						} while (++i < c + this.cwPtr + 1);
					}
					rs_codewords[this.cwPtr + c] = 1;
					int upper = local + tmp;
					k = local;
					if (local < upper)
					{
						do 
						{
							j = c;
							if (c >= 0)
							{
								do 
								{
									rs_codewords[j + this.cwPtr] *= 10;
								} while (--j >= 0);
							}
							// Assumes ASCII digits, because this subtracts '0'.
							rs_codewords[c + this.cwPtr] += text[k] - 48;
							j = c;
							if (c > 0)
							{
								do 
								{
									rs_codewords[this.cwPtr + j - 1] += rs_codewords[this.cwPtr + j] / 900;
									rs_codewords[j + this.cwPtr] %= 900;
								} while (--j > 0);
							}
						} while (++k < upper);
					}
					this.cwPtr = c + this.cwPtr + 1;
					local = local + tmp;
					k1 = k1 - tmp;
				} while (local < end);
			}
		}

		/// <summary>
		/// Each full 6-byte group is read as a base-256 number and rewritten as five base-900
		/// codewords. A final group of fewer than 6 bytes is written one byte per codeword. For
		/// example, 8 bytes give 5 + 2 = 7 codewords.
		/// </summary>
		void CompactByte(sbyte[] text, int start, int length) 
		{
			int i, j;
			int local = 0;
			int start1, length1;

			start1 = start;
		    length1 = start + length;

			local = start1;
			if (start1 < length1)
			{
				var num5 = length1 - start1;
				do 
				{
					if (num5 < 6)
					{
						i = 0;
						if (i < num5)      
						{
							do
							{
								rs_codewords[this.cwPtr] = (byte)text[i + local];
							    this.cwPtr++;
							} while (++i < num5);
                        }
	                }
		            else
			        {
					    i = this.cwPtr;
					    if (i < this.cwPtr + 5)
					    {
						    do 
						    {
							    rs_codewords[i] = 0;
						    } while (++i < this.cwPtr + 5);
					    }
	                    int ic = local + 6;
				        if (local < local + 6)
					    {
						    do 
						    {
							    j = 4;
		                        do 
			                    {
					                rs_codewords[j + this.cwPtr] *= 256;
			                    } while (--j >= 0);
			                    rs_codewords[this.cwPtr + 4] += (byte)text[local];
				                j = 4;
					            do 
						        {
							        rs_codewords[this.cwPtr + j - 1] += rs_codewords[this.cwPtr + j] / 900;
							        rs_codewords[j + this.cwPtr] %= 900;
							        j = j - 1;
						        } while (j > 0);
							    local = local + 1;
						    } while (local < ic);
                        }
		                this.cwPtr = this.cwPtr + 5;
			        }
				    start1 = start1 + 6;
					num5 = num5 - 6;
				} while (start1 < length1);
			}
		}

		/// <summary>
		/// Walks the segment list, writing a mode latch and then the compacted data for each
		/// segment, starting at slot 1 so slot 0 stays free for the length. Returns 2 for an empty
		/// list, 1 as soon as a segment would push past 926 codewords, and 0 otherwise.
		/// </summary>
		int assemble( sbyte[] text, nodeList list) 
		{
			int i,j;
			listElement temp;
			int len, num;
			
			j = 0 ;

			if (list.size == 0) return 2;
			this.cwPtr = 1;
			i = 0 ;
			num = list.size;
			if ( 0 < num )
			{
				do 
				{
		            if (i < num && i >= 0)
				        temp = list.parray[i];
			        else
				        temp = null ;

					len = temp.end - temp.start;
					int t1, t2, t3;

					switch(temp.texttype)
					{
						case 0:
							rs_codewords[this.cwPtr] = 902;
							this.cwPtr++;
		                    t3 = len / 44;
		                    t2 = t3 * 15;
			                t1 = len - t3 * 44;
			                if (t1 == 0)
				                t1 = t2;
			                else
				                t1 = t2 + t1 / 3 + 1;

		                    // j flags overflow here; CompactNumber runs only without it, and the
		                    // flag is checked after the switch.
		                    j = (((t1 + this.cwPtr) > 926) ? 1 : 0);

		                    // compress barcode data as numbers
						    if (j == 0)
							    CompactNumber(text, temp.start, len);
						break;

						case 1:
						    // latch to text submode if not first group
						    if (i != 0)
							{
							    rs_codewords[this.cwPtr] = 900;
								this.cwPtr++;
							}
							j = CompactText(text, temp.start, len);
						break;

						// 924 marks a byte segment whose length is a multiple of six, and 901 any
						// other length. The overflow test counts five codewords per full group
						// plus one per leftover byte.
						case 2:
						    t1 = len / 6;
			                t2 = t1 * 6;
			                if (len - t2 == 0)
				                rs_codewords[this.cwPtr] = 924;
			                else
				                rs_codewords[this.cwPtr] = 901;

						    t3 = this.cwPtr;
							this.cwPtr = t3 + 1;
			                j = ((((t1 * 5 + t3 + 1) - t2) + len) > 926) ? 1 : 0;

						    if (j == 0)
							    CompactByte(text, temp.start, len);
					break;
					}

                    if (j == 1) return 1;

					i++;
				} while (i < (num = list.size));
			}
			return 0;
		}

		/// <summary>
		/// Extends current back to previous.start and removes previous, so current then sits at
		/// index counter−1.
		/// </summary>
		void Subsume(  nodeList list, listElement current, listElement previous, int counter ) 
		{
			current.start = previous.start;
			current.length = current.end - previous.start;
			NodelistRemove(list, counter - 1);
		}

		/// <summary>
		/// Merges a byte segment shorter than 6 into a preceding text segment, which then becomes
		/// text, or into a preceding byte segment. It also merges text into a preceding text or
		/// short byte segment. After each merge i is set to −1, so the scan restarts from index 0
		/// with the new size.
		/// </summary>
		void OptimizeByteTextString( nodeList list ) 
		{
			int i, size;
			listElement current, next;
			
			i = 0;
			size = list.size;
			if (0 < size)
			{
				do 
				{
					if (i < size && i >= 0)
					{
						current = list.parray[i];
					}
					else
					{
						current = null;
					}
					if (current != null)
					{
						int count = current.texttype;
						if (count == 2 && current.length < 6)
						{
							if (i - 1 < size && i - 1 >= 0)
							{
								next = list.parray[i - 1];
							}
							else
							{
								next = null;
							}
							if (next != null)
							{
								count = next.texttype;
								if (count == 1)
								{
									Subsume(list, current, next, i);
									current.texttype = 1;
									i = -1;
								}
								else if (count == 2)
								{
									Subsume(list, current, next, i);
									i = -1;
								}
							}
						}
						else if (count == 1)
						{
							int n = i - 1;
							if (n < size && n >= 0)
							{
								next = list.parray[n];
							}
							else
							{
								next = null;
							}
							if (next != null)
							{
								count = next.texttype;
								if (count == 2 && next.length < 6)
								{
									Subsume(list, current, next, i);
									i = -1;
								}
								else if (count == 1)
								{
									Subsume(list, current, next, i);
									i = -1;
								}
							}

						}
					}
				} while (++i < (size = list.size));
			}
		}

		void OpenString( nodeList list )
		{
			int i, start, stop;
			int index;
			sbyte[] text;
			
			text=m_texti;
			index = 0;
			start = 0;
			stop = 0;
			list.size = 0;
			// Segments are built here only when ScanSmallNumbers does not return 1.
			if (ScanSmallNumbers(list) != 1) 
			{
				i = m_lenText;
				if (0 < i)
				{
					do 
					{
						// On each pass, the span from index to the next run of 13 or more digits
						// goes to HandleTextString, and the run itself becomes a numeric segment.
						// When no run remains, start is set to the text length.
						int code = FindNext13Numbers(text, i, ref start, ref stop);
						HandleTextString(list, ref index, start);

						if (code != 0)
						{
							NodelistAdd( list, 0, start, stop);
							index = stop;
							start = stop;
						}

						i = m_lenText;
					} while (index < i);
				}

				OptimizeByteTextString(list);
			}
		}

		/// <summary>
		/// Finds the first run of at least 13 consecutive ASCII digits at or after startN. It
		/// returns 1 with the half-open bounds [startN, stopN). Otherwise it returns 0 and sets
		/// both bounds to the scan end. A shorter run is rejected and scanning resumes one
		/// character later, inside the same run.
		/// </summary>
		int FindNext13Numbers(sbyte[] text,  int textLength, ref int startN, ref int stopN)
		{
			int number, stop;
			sbyte cval;
			int c = startN;

			if (startN < textLength)
			{
				do 
				{
					cval = text[c];
					if (cval <= 57 && cval >= 48)
					{
						stop = c;
						number = 0;
						if (c < textLength)
						{
							do 
							{
								if (number != 0) break;

								cval = text[stop];
								if (cval <= 57 && cval >= 48)
								{
									stop++;
								}
								else
								{
									number = 1;
								}
							} while (stop < textLength);
						}

						if (stop - c >= 13) 
						{
							startN = c;
							stopN = stop;
							return 1;
						}
					}
					c++;
				} while (c < textLength);
			}
			startN = c;
			stopN = c;
			return 0;
		}

		/// <summary>
		/// Accepts 32 to 126 plus tab, line feed and carriage return. Bytes above 127 are negative
		/// as sbyte, so they fail the c &lt; 32 test.
		/// </summary>
		int IsText(sbyte c)
		{
			if (c < 32 || c >= 127)
			{
				if (c != 9 && c != 10 && c != 13)
				{
					return 0;
				}
			}
			return 1;
		}
	}
}
