/*
 * Writes column values from managed data into an unmanaged OLE DB row buffer held by a SafeHandle.
 * Init reads byte offsets and sizes from private fields of a column binding and a row binding by
 * reflection, and keeps the row handle, so it must run before any writer. Each Value_ method works
 * out a length, writes length and status through SetLength and SetStatus, then either copies the
 * data into the buffer at the value offset or, in the ByRef forms, stores a pointer to the data
 * there. The low-level setters add a reference to the handle around each raw write. Free releases
 * the pin taken by the ByRef string and byte-array writers.
 */
using System;
using System.Data;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Runtime;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
	unsafe public class OleDbColumnWriter
	{
		internal static readonly IntPtr PtrZero = new IntPtr(0);
		internal static readonly Int32 PtrSize = IntPtr.Size;
		/// <summary>
		/// Byte size of a native VARIANT: 16 when pointers are 4 bytes, 24 when they are 8.
		/// </summary>
		internal static readonly Int32 SizeOf_Variant = 8 + (2 * PtrSize);

		private bool	mapped;

		private Int32	bufferIndex;
		private Int16	dbType;
		private DataType dataType;
		private String	colName;

		/// <summary>
		/// Static, so it is built by the first Init and then reused for every instance, whatever
		/// column binding type later calls pass in.
		/// </summary>
		private static ReflectionFastCall.FastInvokeHandler getDbTypeBaseMethodHandler;

		/// <summary>
		/// These values are read by reflection in Init and used as offsets into the row buffer or
		/// as positions and caps on the source data.
		/// </summary>
		private Int32	OFFSET_to_columnBinding_obCurrent;
		private Int32	OFFSET_to_columnBinding_cbCurrent;
		private Int32	OFFSET_to_columnBinding_cbCurrentMax;
		private Int32	OFFSET_to_columnBinding_cbMaxLen;
		private Int32	OFFSET_to_rowBinding_sourceValues;
		private Int32	OFFSET_to_rowBinding_oStatus;
		private Int32	OFFSET_to_rowBinding_obValue;
		private byte	OFFSET_to_columnBinding_DBTYPE_BYREF;

		private Int32	rowBinding_cbRowAllocated;

		/// <summary>
		/// Pin taken by Value_ByRefWSTR or Value_ByRefBYTES; it stays pinned until Free is called.
		/// </summary>
		private GCHandle	hValue;
		private SafeHandle 	srow;
		private IntPtr		sourceValues;

		public OleDbColumnWriter()
		{
		}

		/// <summary>
		/// Reads the column's DB type through the cached invoker, then copies each needed private
		/// field value from the two bindings. The allocated row size is read from the row binding's
		/// base type, not from its own type.
		/// </summary>
		public void Init(
			Object columnBinding,
			SafeHandle rowBinding)
		{
			Type t1 = columnBinding.GetType();
			Type t2 = rowBinding.GetType();

			if (getDbTypeBaseMethodHandler == null)
			{
				getDbTypeBaseMethodHandler = ReflectionFastCall.GetMethodInvoker(
					t1.GetMethod(
						"GetDbTypeBase",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
						null,
						new Type[0],
						null));
			}
			dbType = (Int16) getDbTypeBaseMethodHandler(columnBinding, null);

			OFFSET_to_columnBinding_obCurrent = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_obCurrent");
			OFFSET_to_columnBinding_cbMaxLen = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_cbMaxLen");
			OFFSET_to_columnBinding_cbCurrent = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_cbCurrent");
			OFFSET_to_columnBinding_cbCurrentMax = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_cbCurrentMax");
			OFFSET_to_rowBinding_oStatus = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_statusOffset");
			OFFSET_to_rowBinding_obValue = ReflectionHelper.GetField<Int32>(t1, columnBinding, "_dataOffset");
			OFFSET_to_columnBinding_DBTYPE_BYREF = ReflectionHelper.GetField<byte>(t1, columnBinding, "_bReferencesPtr");

			rowBinding_cbRowAllocated = ReflectionHelper.GetField<Int32>(t2.BaseType, rowBinding, "_cbRowAllocated");
			OFFSET_to_rowBinding_sourceValues = ReflectionHelper.GetField<Int32>(t2, rowBinding, "_sourceValues");
			
			// The same field is read twice, once as Int32 and once as IntPtr; SetPtr adds the two
			// when it has a zero pointer to replace.
			sourceValues = ReflectionHelper.GetField<IntPtr>(t2, rowBinding, "_sourceValues");
			this.srow = rowBinding;
		}

		Int32 GetBufferCorrection() 
		{
			// Always zero, so every offset passed to the setters is used unchanged.
			return 0;
		}

		public Boolean IsMapped
		{
			get { return mapped; }
			set { mapped = value; }
		}

		public Int32 BufferIndex
		{
			get { return bufferIndex; }
			set { bufferIndex = value; }
		}
		
		public Int16 DbType
		{
			get { return dbType; }
		}

		public DataType DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public String ColumnName
		{
			get { return colName; }
			set { colName = value; }
		}

		/*
		 * Routines to pass values to destination row; 
		 * the main primitives are these:
		 * SetLength(int length)
		 * SetStatus(DBStatus dbstatus)
		 * SetInt32(int offset, Int32 value)
		 * SetInt64(int offset, Int64 value)
		 * SetPtr(int offset, IntPtr value)
		 * SetByteArray(int destOffset, byte[] array, int arrayOffset, int count)
		 *  
		 */

		internal void SetValueDBNull()
		{
			// Length 0, status S_ISNULL, and 8 zero bytes at the value offset.
			SetLength(0);
			SetStatus(DBStatus.S_ISNULL);
			SetInt64(OFFSET_to_rowBinding_obValue, 0L);
		}

		internal void SetValueEmpty()
		{
			SetLength(0);
			SetStatus(DBStatus.S_DEFAULT);
			SetInt64(OFFSET_to_rowBinding_obValue, 0L);
		}

		// default implementation: no state information given
		internal void Value_ValueData(ref DTP_VARIANT value)
		{
			Value_ValueData(ref value, DataType);
		}

		/// <summary>
		/// Copies the first GetCopySizeFromDataType(dtp) bytes of the variant's data union straight
		/// into the buffer at the value offset. The length slot is set to 0 because the size
		/// follows from the type.
		/// </summary>
		internal void Value_ValueData(ref DTP_VARIANT value, DataType dtp)
		{
			SetLength(0);
			SetStatus(DBStatus.S_OK);

			Boolean mustRelease = false;
			
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				// mustRelease becomes true only if the add-ref succeeded, so the finally block
				// releases only a reference that was actually taken.
				srow.DangerousAddRef(ref mustRelease);

				Int32 copySize = UtilsDB.GetCopySizeFromDataType(dtp);
				IntPtr destBuffer = GetPtrAdd(srow.DangerousGetHandle(), OFFSET_to_rowBinding_obValue);

				fixed (DTP_DATA_UNION* s = &value.u)
				{
					void* d = destBuffer.ToPointer();
					Buffer.MemoryCopy(s, d, copySize, copySize);
				}
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		internal void Value_WSTRCopy(DTP_VARIANT value)
		{
			IntPtr stvsrc = value.u.pcharVal;
			Int32 srclengthObject = UtilsDB.GetWStrLengthFromPtr(stvsrc);
			// obCurrent counts characters, so the copy starts obCurrent*2 bytes in. The cap
			// (cbCurrentMax-2)/2 leaves two bytes of room. Example: 10 characters, obCurrent 3,
			// cbCurrentMax 12 gives min(7, 5) = 5 characters, and a length of 10 bytes is written.
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srclengthObject
							? Math.Min(srclengthObject - OFFSET_to_columnBinding_obCurrent, (OFFSET_to_columnBinding_cbCurrentMax - 2) / 2)
							: 0;
			IntPtr srcptr = IntPtr.Add(stvsrc, OFFSET_to_columnBinding_obCurrent * 2);
			SetStatus(DBStatus.S_OK);
			SetLength(0 + srclength * 2);
			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);
				IntPtr tgt = GetPtrAdd(srow.DangerousGetHandle(), OFFSET_to_rowBinding_obValue);
				void* s = srcptr.ToPointer();
				void* d = tgt.ToPointer();
				Buffer.MemoryCopy(s, d, srclength*2, srclength*2);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		internal void Value_STRCopy(DTP_VARIANT value)
		{
			IntPtr stvsrc = value.u.pcharVal;
			Int32 srclengthObject = UtilsDB.GetStrLengthFromPtr(stvsrc);
			// Single-byte form: characters equal bytes, and the cap is cbCurrentMax with no room
			// held back. For example, 8 bytes with obCurrent 2 and cbCurrentMax 4 gives 4.
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srclengthObject
							? Math.Min(srclengthObject - OFFSET_to_columnBinding_obCurrent, OFFSET_to_columnBinding_cbCurrentMax)
							: 0;
			IntPtr srcptr = IntPtr.Add(stvsrc, OFFSET_to_columnBinding_obCurrent);
			SetStatus(DBStatus.S_OK);
			SetLength(0 + srclength);
			Boolean mustRelease = false;


			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				IntPtr tgt = GetPtrAdd(srow.DangerousGetHandle(), OFFSET_to_rowBinding_obValue);
				void* s = srcptr.ToPointer();
				void* d = tgt.ToPointer();
				Buffer.MemoryCopy(s, d, srclength, srclength);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}

		}

		/// <summary>
		/// Nothing is copied. The value slot gets a pointer into the caller's string, starting
		/// obCurrent bytes in, so that memory must outlive the row's use.
		/// </summary>
		internal void Value_ByRefStrCopy(DTP_VARIANT value)
		{
			IntPtr stvsrc = value.u.pcharVal;

			Int32 srclengthObject = UtilsDB.GetStrLengthFromPtr(stvsrc);

			Int32 srcOffs = OFFSET_to_columnBinding_obCurrent;
			Int32 srclength =
				srcOffs < srclengthObject
				? (srclengthObject - srcOffs)
				: 0;
			// A positive cbMaxLen caps the reported length; zero or less reports the whole
			// remainder.
			SetLength(
				0 < OFFSET_to_columnBinding_cbMaxLen
				? Math.Min(OFFSET_to_columnBinding_cbMaxLen, srclength)
				: srclength);

			SetStatus(DBStatus.S_OK);
			IntPtr srcptr = IntPtr.Add(stvsrc, srcOffs);
			// valueCount 2 writes the same pointer into the value slot and the next pointer-sized
			// slot.
			SetPtr(OFFSET_to_rowBinding_obValue, srcptr, 2);
		}

		internal void Value_ByRefWStrCopy(DTP_VARIANT value)
		{
			IntPtr stvsrc = value.u.pcharVal;

			Int32 srclengthObject = UtilsDB.GetWStrLengthFromPtr(stvsrc);

			Int32 srcOffs = OFFSET_to_columnBinding_obCurrent;
			Int32 srclength =
				srcOffs < srclengthObject
				? (srclengthObject - srcOffs)
				: 0;
			// The cap applies to characters before doubling, so cbMaxLen 4 with 6 characters left
			// reports 8 bytes.
			SetLength(2 *
				(
				0 < OFFSET_to_columnBinding_cbMaxLen
				? Math.Min(OFFSET_to_columnBinding_cbMaxLen, srclength)
				: srclength));

			SetStatus(DBStatus.S_OK);
			IntPtr srcptr = IntPtr.Add(stvsrc, srcOffs * 2);
			SetPtr(OFFSET_to_rowBinding_obValue, srcptr, 2);
		}

		internal void Value_BytesCopy(DTP_VARIANT value)
        {
			IntPtr bytesptr = value.u.pbyteVal;
			Int32 bytesCount = (Int32) value.dwLength;

			Int32 offs = OFFSET_to_columnBinding_obCurrent;
			// The source size comes from the variant's dwLength, not from a terminator scan, so
			// embedded zero bytes are copied.
			Int32 length = offs < bytesCount ? Math.Min(bytesCount - offs, OFFSET_to_columnBinding_cbCurrentMax) : 0;
			SetLength(length);
			SetStatus(DBStatus.S_OK);

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				IntPtr srcptr = IntPtr.Add(bytesptr, offs);
				IntPtr tgt = GetPtrAdd(srow.DangerousGetHandle(), OFFSET_to_rowBinding_obValue);
				void* s = srcptr.ToPointer();
				void* d = tgt.ToPointer();
				Buffer.MemoryCopy(s, d, length, length);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		internal void Value_ByRefBytesCopy(DTP_VARIANT value)
		{
			IntPtr bytesptr = value.u.pbyteVal;
			Int32 bytesCount = (Int32) value.dwLength;

			Int32 offs = OFFSET_to_columnBinding_obCurrent;
			// No cbCurrentMax cap here; only a positive cbMaxLen limits the reported length.
			Int32 length = offs < bytesCount ? (bytesCount - offs) : 0;
			SetLength(0 < OFFSET_to_columnBinding_cbMaxLen ? Math.Min(OFFSET_to_columnBinding_cbMaxLen, length) : length);

			SetStatus(DBStatus.S_OK);
			IntPtr srcptr = IntPtr.Add(bytesptr, offs);
			SetPtr(OFFSET_to_rowBinding_obValue, srcptr, 2);
		}

		internal void Value_WSTR(string srcbuffer)
		{
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srcbuffer.Length
							? Math.Min(srcbuffer.Length - OFFSET_to_columnBinding_obCurrent, (OFFSET_to_columnBinding_cbCurrentMax-2)/2)
							: 0;
			
			SetLength(srclength*2);
			SetStatus(DBStatus.S_OK);
			// With nothing to copy, only the zero length and S_OK status are written.
			if (0 >= srclength) return;

			// ToCharArray takes only the needed characters, and SetCharArray checks that
			// 2*srclength bytes fit in the row before copying.
			SetCharArray(OFFSET_to_rowBinding_obValue, srcbuffer.ToCharArray(OFFSET_to_columnBinding_obCurrent, srclength), 0, srclength);

		}


		internal void Value_ByRefWSTR(string srcbuffer)
		{
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srcbuffer.Length
							? (srcbuffer.Length - OFFSET_to_columnBinding_obCurrent)
							: 0;
			SetLength(2 *
            (0 < OFFSET_to_columnBinding_cbMaxLen
						? Math.Min(OFFSET_to_columnBinding_cbMaxLen, srclength)
						: srclength));
			SetStatus(DBStatus.S_OK);

			// An empty remainder writes no pin; SetPtr then replaces the zero pointer with its
			// sourceValues address.
			IntPtr ptr = PtrZero;
			if (0 < srclength)
			{
				// The string is pinned so its address stays fixed while the row holds it; the pin
				// lasts until Free.
				hValue = GCHandle.Alloc(srcbuffer, GCHandleType.Pinned);
				ptr = GetPtrAdd(hValue.AddrOfPinnedObject(), OFFSET_to_columnBinding_obCurrent * 2);
			}
			SetPtr(OFFSET_to_rowBinding_obValue, ptr, 2);
		}

		internal void Value_BYTES(byte[] srcbuffer)
		{
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srcbuffer.Length
							? Math.Min(srcbuffer.Length - OFFSET_to_columnBinding_obCurrent, OFFSET_to_columnBinding_cbCurrentMax)
							: 0;
			SetLength(srclength);
			SetStatus(DBStatus.S_OK);
			if (0 >= srclength) return;

			// SetByteArray copies from obCurrent in the source array after checking that srclength
			// bytes fit in the row.
			SetByteArray(OFFSET_to_rowBinding_obValue, srcbuffer, OFFSET_to_columnBinding_obCurrent, srclength);
		}

		internal void Value_ByRefBYTES(byte[] srcbuffer)
		{
			Int32 srclength = OFFSET_to_columnBinding_obCurrent < srcbuffer.Length
							? (srcbuffer.Length - OFFSET_to_columnBinding_obCurrent)
							: 0;
			SetLength(0 < OFFSET_to_columnBinding_cbMaxLen
						? Math.Min(OFFSET_to_columnBinding_cbMaxLen, srclength)
						: srclength);
			SetStatus(DBStatus.S_OK);

			IntPtr ptr = PtrZero;
			if (0 < srclength)
			{
				hValue = GCHandle.Alloc(srcbuffer, GCHandleType.Pinned);
				ptr = GetPtrAdd(hValue.AddrOfPinnedObject(), OFFSET_to_columnBinding_obCurrent);
			}
			SetPtr(OFFSET_to_rowBinding_obValue, ptr, 2);
		}

		/// <summary>
		/// The length slot is 0 because the VARIANT carries its own type and size.
		/// </summary>
		internal void Value_VARIANT(object srcvalue)
		{
			SetLength(0);
			SetStatus(DBStatus.S_OK);
			SetVariant(OFFSET_to_rowBinding_obValue, srcvalue);
		}

		/**********************************************************/

		static IntPtr GetPtrAdd(IntPtr ptr, Int32 offset)
		{
			// Checked arithmetic in the native pointer width, so an address that overflows throws
			// OverflowException.
			return
				PtrSize == 4
				? new IntPtr(checked(ptr.ToInt32() + offset))
				: new IntPtr(checked(ptr.ToInt64() + offset));
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetLength(Int32 value)
		{
			// The length is written as a full pointer-width value, not a 32-bit one.
			SetPtr(OFFSET_to_columnBinding_cbCurrent, (IntPtr) value);
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetStatus(DBStatus value)
		{
			// The status is always written as a 32-bit value at the status offset.
			SetInt32(OFFSET_to_rowBinding_oStatus, (Int32) value);
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetPtr(Int32 offset, IntPtr value)
		{
			offset += GetBufferCorrection();

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				Marshal.WriteIntPtr(srow.DangerousGetHandle(), offset, value);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetInt32(Int32 offset, Int32 value)
		{
			offset += GetBufferCorrection();

			Boolean mustRelease = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);
				Marshal.WriteInt32(srow.DangerousGetHandle(), offset, value);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetInt64(Int32 offset, Int64 value)
		{
			offset += GetBufferCorrection();

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);
				Marshal.WriteInt64(srow.DangerousGetHandle(), offset, value);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetPtr(Int32 offset, IntPtr value, Int32 valueCount)
		{
			// A zero pointer is never stored; it is replaced by sourceValues plus the offset read
			// from the same field in Init.
			if (PtrZero == value)
			{
				value = GetPtrAdd(sourceValues, OFFSET_to_rowBinding_sourceValues);
			}

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				RuntimeHelpers.PrepareConstrainedRegions();
				// The writes sit in the finally block of an empty try inside a constrained region,
				// so a thread abort cannot stop them after only one of the slots has been written.
				try
				{
				}
				finally
				{
					for(int i = 0; i < valueCount; i++)
					{
						// Consecutive pointer-sized slots from offset onward each get the same
						// value.
						Marshal.WriteIntPtr(srow.DangerousGetHandle(), offset + (i * PtrSize), value);
					}
				}
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetCharArray(Int32 offset, char[] src, Int32 offsetSrc, Int32 count)
		{
			offset += GetBufferCorrection();

			// Throws before any copy if offset or the byte count is negative, or the copy would
			// run past the allocated row.
			ValidateCheckBufferIndexAndLength(offset, 2 * count);

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				IntPtr dest = GetPtrAdd(srow.DangerousGetHandle(), offset);
				Marshal.Copy(src, offsetSrc, dest, count);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}

		}

		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		void SetByteArray(Int32 offset, byte[] src, Int32 offsetSrc, Int32 count)
		{
			offset += GetBufferCorrection();

			// The count is the exact number of bytes Marshal.Copy will write.
			ValidateCheckBufferIndexAndLength(offset, count);

			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				IntPtr dest = GetPtrAdd(srow.DangerousGetHandle(), offset);
				Marshal.Copy(src, offsetSrc, dest, count);
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}


		/// <summary>
		/// Copies a VARIANT directly into the SafeHandle
		/// </summary>
		/// <param name="offset">The offset in the buffer to copy the VARIANT</param>
		/// <param name="src">The VARIANT source to copy</param>
		void SetVariant(Int32 offset, object src)
		{
			Boolean mustRelease = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				srow.DangerousAddRef(ref mustRelease);

				// pv is the address inside the row where the native VARIANT is built.
				IntPtr pv = GetPtrAdd(srow.DangerousGetHandle(), offset);

				RuntimeHelpers.PrepareConstrainedRegions();
				try
				{
					// first make the variant
					Marshal.GetNativeVariantForObject(src, pv);
				}
				finally
				{
					// then copy the whole variant structure, which
					// is known to be 8 + 2 * IntPtr.Size wide, no
					// more and no less
					IntPtr dest = GetPtrAdd(pv, SizeOf_Variant);

					void* s = pv.ToPointer();
					void* d = dest.ToPointer();
					// Copies the SizeOf_Variant bytes just built at pv into the bytes directly
					// after them, so the same VARIANT appears twice in a row.
					Buffer.MemoryCopy(s, d, SizeOf_Variant, SizeOf_Variant);
				}
			}
			finally
			{
				if (mustRelease)
				{
					srow.DangerousRelease();
				}
			}
		}


		private void ValidateCheckBufferIndexAndLength(int startIndex, int dataLength)
        {
            // checked makes an overflowing sum throw OverflowException. Example: 100 bytes
            // allocated, start 90, length 20 gives 110, which fails and throws.
            if (startIndex >= 0 && dataLength >= 0 && rowBinding_cbRowAllocated >= checked(startIndex + dataLength))
			{
                return;
			}

            throw new Exception(Res.DatabaseDestination.InvalidOleDbBuffer);
        }


		internal void Free()
		{
			// Only the most recent pin is held in hValue, and it is released only if it is still
			// allocated.
			if (hValue.IsAllocated)
			{
				hValue.Free();
			}
		}
	}
}
