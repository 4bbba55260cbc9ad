/*
 * In-memory byte stream over a byte array. It tracks an origin, a current position, an end index
 * and a capacity, all as absolute indexes into the array. Reads and writes move the position.
 * Writes past the end extend it, and the array grows through EnsureCapacity and the d setter,
 * which requires the expandable flag. Most members first check the open flag; disposal clears that
 * flag together with the writable and expandable flags. Extra internal members expose the raw
 * array, skip bytes, copy or stream out the contents, and read a four-byte integer in a fixed byte
 * order.
 */
using System;
using System.IO;

namespace ae.a
{
	internal sealed partial class Ka : m, IDisposable
	{
		public Ka() : this(0)
		{
		}

		/// <summary>
		/// Creates a stream with origin zero and the given capacity, open, writable and expandable.
		/// A negative capacity throws.
		/// </summary>
		public Ka(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			this.ant = new byte[capacity];
			this.anx = capacity;
			this.any = true;
			this.anz = true;
			this.anu = 0;
			this.aoa = true;
		}

		public Ka(byte[] buffer) : this(buffer, true)
		{
		}

		/// <summary>
		/// Wraps the whole array without copying, and the end index equals its length. The
		/// expandable flag is not set here, so any capacity change throws.
		/// </summary>
		public Ka(byte[] buffer, bool writable)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException();
			}
			this.ant = buffer;
			this.anx = buffer.Length;
			this.anw = this.anx;
			this.anz = writable;
			this.anu = 0;
			this.aoa = true;
		}

		public Ka(byte[] buffer, int index, int count) : this(buffer, index, count, true)
		{
		}

		/// <summary>
		/// Wraps buffer[index, index+count) without copying; the origin and position both start at
		/// index. Capacity stays fixed because the expandable flag is false.
		/// </summary>
		public Ka(byte[] buffer, int index, int count, bool writable)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException();
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (buffer.Length - index < count)
			{
				throw new ArgumentException();
			}
			this.ant = buffer;
			this.anv = index;
			this.anw = index + count;
			this.anx = index + count;
			this.anu = index;
			this.anz = writable;
			this.any = false;
			this.aoa = true;
		}

		public override bool a
		{
			get
			{
				return this.aoa;
			}
		}

		public override bool b
		{
			get
			{
				return this.aoa;
			}
		}

		/// <summary>
		/// Reports the writable flag.
		/// </summary>
		public override bool c
		{
			get
			{
				return this.anz;
			}
		}

		/// <summary>
		/// Runs only once, guarded by aob. When disposing, it clears the open, writable and
		/// expandable flags, after which every member that checks the open flag throws.
		/// </summary>
		protected override void mwsphy8g9tt6aa87ddeagchpwx2degfdjtx2LXHhAtFueLr7aBLqz(bool disposing)
		{
			if (!this.aob)
			{
				if (disposing)
				{
					this.aoa = false;
					this.anz = false;
					this.any = false;
				}
				this.aob = true;
			}
		}

		/// <summary>
		/// Grows capacity only when value exceeds it, to the largest of value, 256 and twice the
		/// current capacity. For example, capacity 100 needing 150 grows to 256, and capacity 300
		/// needing 310 grows to 600. Returns true only when it reallocated. A negative value, from
		/// an int overflow upstream, throws IOException.
		/// </summary>
		private bool EnsureCapacity(int value)
		{
			if (value < 0)
			{
				throw new IOException();
			}
			if (value > this.anx)
			{
				int newCapacity = value;
				if (newCapacity < 256)
				{
					newCapacity = 256;
				}
				if (newCapacity < this.anx * 2)
				{
					newCapacity = this.anx * 2;
				}
				// Assigning d reallocates the array and copies the used bytes into it.
				this.d = newCapacity;
				return true;
			}
			return false;
		}

		public override void mwsphy8g9tt6aa87ddeagchpwx2degfdjtCyfoOopYZQGhUeY()
		{
		}

		internal byte[] DWp6j67vFl0iHisND1WzgwNJrbpbs()
		{
			return this.ant;
		}

		/// <summary>
		/// Returns the origin and the absolute end index, not a length relative to the origin.
		/// </summary>
		internal void bq0lyXX17mZPR(out int origin, out int length)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			origin = this.anu;
			length = this.anw;
		}

		internal int Uqnk9Y3NKo03EaPmH()
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			return this.anv;
		}

		/// <summary>
		/// Advances the position by up to count without copying, clamped to the bytes left. For
		/// example, with end 10, position 7 and count 5, it advances 3. A position past the end
		/// yields 0.
		/// </summary>
		public int V46TFwCOt8lHDR0K(int count)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			int remaining = this.anw - this.anv;
			if (remaining > count)
			{
				remaining = count;
			}
			if (remaining < 0)
			{
				remaining = 0;
			}
			this.anv += remaining;
			return remaining;
		}

		/// <summary>
		/// Capacity measured from the origin. Setting it acts only when the value differs, needs
		/// the expandable flag, and rejects values below the end index. It then copies the first
		/// anw bytes into a new array; a value of zero drops the array instead.
		/// </summary>
		public int d
		{
			get
			{
				if (!this.aoa)
				{
					throw new Exception();
				}
				return this.anx - this.anu;
			}
			set
			{
				if (!this.aoa)
				{
					throw new Exception();
				}
				if (value != this.anx)
				{
					if (!this.any)
					{
						throw new Exception();
					}
					if (value < this.anw)
					{
						throw new ArgumentOutOfRangeException();
					}
					if (value > 0)
					{
						byte[] dest = new byte[value];
						if (this.anw > 0)
						{
							Buffer.BlockCopy(this.ant, 0, dest, 0, this.anw);
						}
						this.ant = dest;
					}
					else
					{
						this.ant = null;
					}
					this.anx = value;
				}
			}
		}

		public override long e
		{
			get
			{
				if (!this.aoa)
				{
					throw new Exception();
				}
				return (long)(this.anw - this.anu);
			}
		}

		/// <summary>
		/// Position relative to the origin. The setter accepts any value up to int.MaxValue, even
		/// past the end; a later write zero-fills the gap.
		/// </summary>
		public override long f
		{
			get
			{
				if (!this.aoa)
				{
					throw new Exception();
				}
				return (long)(this.anv - this.anu);
			}
			set
			{
				if (!this.aoa)
				{
					throw new Exception();
				}
				if (value < 0L)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (value > 2147483647L)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.anv = this.anu + (int)value;
			}
		}

		/// <summary>
		/// Copies up to count bytes from the current position, byte by byte for eight or fewer and
		/// through Buffer.BlockCopy otherwise. Returns 0 at or past the end.
		/// </summary>
		public override int mwsphy8g9tt6aa87ddeagchpwx2degfdjtSHxx5MPqeQxjUUVoyHpjm(byte[] buffer, int offset, int count)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (buffer == null)
			{
				throw new ArgumentNullException();
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (buffer.Length - offset < count)
			{
				throw new ArgumentException();
			}
			int available = this.anw - this.anv;
			if (available > count)
			{
				available = count;
			}
			if (available <= 0)
			{
				return 0;
			}
			if (available <= 8)
			{
				int index = available;
				while (--index >= 0)
				{
					buffer[offset + index] = this.ant[this.anv + index];
				}
			}
			else
			{
				Buffer.BlockCopy(this.ant, this.anv, buffer, offset, available);
			}
			this.anv += available;
			return available;
		}

		/// <summary>
		/// Returns the next byte as 0 to 255, or -1 at the end.
		/// </summary>
		public override int mwsphy8g9tt6aa87ddeagchpwx2degfdjtNpzn7nyU5RW8b()
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (this.anv >= this.anw)
			{
				return -1;
			}
			return (int)this.ant[this.anv++];
		}

		/// <summary>
		/// Origin 0 seeks from the stream origin, 1 from the current position and 2 from the end. A
		/// target before the origin throws IOException, and any other origin throws
		/// ArgumentException. The returned value is the absolute index, including the origin
		/// offset.
		/// </summary>
		public override long mwsphy8g9tt6aa87ddeagchpwx2degfdjtnQFz27uKyVDtFEbFV3ZficE(long offset, int origin)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (offset > 2147483647L)
			{
				throw new ArgumentOutOfRangeException();
			}
			switch (origin)
			{
			case 0:
				if (offset < 0L)
				{
					throw new IOException();
				}
				this.anv = this.anu + (int)offset;
				break;
			case 1:
				if (offset + (long)this.anv < (long)this.anu)
				{
					throw new IOException();
				}
				this.anv += (int)offset;
				break;
			case 2:
				if ((long)this.anw + offset < (long)this.anu)
				{
					throw new IOException();
				}
				this.anv = this.anw + (int)offset;
				break;
			default:
				throw new ArgumentException();
			}
			return (long)this.anv;
		}

		/// <summary>
		/// Sets the length relative to the origin, checking only the writable flag. When the stream
		/// grows within the existing array, bytes between the old and new end are zeroed so stale
		/// data does not reappear; a freshly allocated array is already zero. The position is
		/// pulled back if it lies past the new end.
		/// </summary>
		public override void mwsphy8g9tt6aa87ddeagchpwx2degfdjtMt6drWK4YlkfIXJdN(long value)
		{
			if (!this.anz)
			{
				throw new Exception();
			}
			if (value > 2147483647L)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (value < 0L || value > (long)(2147483647 - this.anu))
			{
				throw new ArgumentOutOfRangeException();
			}
			int newLength = this.anu + (int)value;
			if (!this.EnsureCapacity(newLength) && newLength > this.anw)
			{
				Array.Clear(this.ant, this.anw, newLength - this.anw);
			}
			this.anw = newLength;
			if (this.anv > newLength)
			{
				this.anv = newLength;
			}
		}

		/// <summary>
		/// Returns a new array holding the bytes from origin to end; it does not check the open
		/// flag.
		/// </summary>
		public byte[] qdoOV2YsyGSfoAhkr8qlitjp7zAfV()
		{
			byte[] copy = new byte[this.anw - this.anu];
			Buffer.BlockCopy(this.ant, this.anu, copy, 0, this.anw - this.anu);
			return copy;
		}

		public override void mwsphy8g9tt6aa87ddeagchpwx2degfdjtGXwZKKMEqHE1a(byte[] buffer, int offset, int count)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (!this.anz)
			{
				throw new Exception();
			}
			if (buffer == null)
			{
				throw new ArgumentNullException();
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (buffer.Length - offset < count)
			{
				throw new ArgumentException();
			}
			int newPosition = this.anv + count;
			// A negative sum means position plus count overflowed int.
			if (newPosition < 0)
			{
				throw new IOException();
			}
			if (newPosition > this.anw)
			{
				// If the position sat past the end, the gap holds stale bytes and must be zeroed,
				// unless growth allocated a fresh zeroed array.
				bool mustClear = this.anv > this.anw;
				if (newPosition > this.anx && this.EnsureCapacity(newPosition))
				{
					mustClear = false;
				}
				if (mustClear)
				{
					Array.Clear(this.ant, this.anw, newPosition - this.anw);
				}
				this.anw = newPosition;
			}
			if (count <= 8)
			{
				int index = count;
				while (--index >= 0)
				{
					this.ant[this.anv + index] = buffer[offset + index];
				}
			}
			else
			{
				Buffer.BlockCopy(buffer, offset, this.ant, this.anv, count);
			}
			this.anv = newPosition;
		}

		public override void mwsphy8g9tt6aa87ddeagchpwx2degfdjtFZ6kDty5hfllIeNcoSey(byte value)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (!this.anz)
			{
				throw new Exception();
			}
			// Writing at or past the end extends it. Any gap between the old end and the position
			// is zeroed unless growth reallocated the array.
			if (this.anv >= this.anw)
			{
				int newPosition = this.anv + 1;
				bool mustClear = this.anv > this.anw;
				if (newPosition >= this.anx && this.EnsureCapacity(newPosition))
				{
					mustClear = false;
				}
				if (mustClear)
				{
					Array.Clear(this.ant, this.anw, this.anv - this.anw);
				}
				this.anw = newPosition;
			}
			this.ant[this.anv++] = value;
		}

		/// <summary>
		/// Writes the bytes from origin to end into stream, leaving the position unchanged.
		/// </summary>
		public void Ns1I032I6LaNaNLuTCpLs3fd9U(Stream stream)
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			if (stream == null)
			{
				throw new ArgumentNullException();
			}
			stream.Write(this.ant, this.anu, this.anw - this.anu);
		}

		/// <summary>
		/// Reads four bytes and combines them as byte0&lt;&lt;24, byte1&lt;&lt;8, byte2 and
		/// byte3&lt;&lt;16, so bytes 01 02 03 04 give 0x01040203. With fewer than four bytes left,
		/// it moves the position to the end and throws.
		/// </summary>
		internal int I8VCu46DO24NTOyf7SHMdVGDe96RO()
		{
			if (!this.aoa)
			{
				throw new Exception();
			}
			int position = this.anv + 4;
			this.anv = position;
			if (position > this.anw)
			{
				this.anv = this.anw;
				throw new Exception();
			}
			return ((int)this.ant[position - 3] << 8) + ((int)this.ant[position - 1] << 16) + ((int)this.ant[position - 4] << 24) + (int)this.ant[position - 2];
		}
	}
}
