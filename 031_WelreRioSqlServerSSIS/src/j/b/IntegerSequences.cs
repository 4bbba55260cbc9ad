/*
 * Three lazy integer sequences, each acting both as an enumerable and as its own enumerator.
 * MixedSequence pulls from AccumulatingSequence, which pulls from SeedSequence. SeedSequence also
 * pushes values through a ValueHandler bound to the Accumulator of the AccumulatingSequence that
 * created it, so the inner sequence changes the outer one's countdown while it runs. All three
 * share one state scheme: -2 created but not enumerated, 0 ready, 1 paused after a value, -3 with
 * an inner enumerator open, -1 running or finished.
 */
namespace j.b {
	internal static class IntegerSequences {
		/// <summary>
		/// Countdown for one AccumulatingSequence pass. Add is given to SeedSequence as its
		/// handler, so both sequences write to the same Total.
		/// </summary>
		private sealed class Accumulator {
			public int Total;

			public Accumulator() {
			}

			internal void Add(int amount) {
				Total += amount;
			}
		}

		internal sealed class AccumulatingSequence : j.b.e<int>, j.b.d, h<int>, g, f {
			private int state;

			private int current;

			private int initialThreadId;

			private int seedCopy;

			public int Seed;

			private Accumulator accumulator;

			private int previous;

			private int running;

			private h<int> inner;

			private int innerCurrent;

			[System.Diagnostics.DebuggerHidden]
			public AccumulatingSequence(int initialState) {
				state = initialState;
				initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			}

			/// <summary>
			/// Disposes the inner enumerator only in state -3 or 1. DisposeInner sets state to -1,
			/// so later move calls return false.
			/// </summary>
			[System.Diagnostics.DebuggerHidden]
			void g.vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni() {
				int currentState = state;
				if (currentState == -3 || currentState == 1) {
					DisposeInner();
				}
			}

			/// <summary>
			/// The first call sets Total to the seed, opens a SeedSequence with Start 1 and yields
			/// 1; that inner start adds 1 - 1468509133 to Total. Each later call decrements Total
			/// and ends at zero, since the inner sequence never ends by itself. Example: Seed
			/// 1468509133 leaves Total at 1, so the second call ends the pass after one value. The
			/// inner sequence adds 57 more on its seventh step.
			/// </summary>
			bool f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzJbnz97V3YbOrCjV1uUbBpIDVk() {
				bool completed = false;
				try {
					switch (state) {
					case 0:
						state = -1;
						accumulator = new Accumulator();
						accumulator.Total = seedCopy;
						previous = 0;
						running = 1;
						SeedSequence seeds = new SeedSequence(-2);
						seeds.Start = running;
						seeds.Handler = new ValueHandler<int>(accumulator.Add);
						inner = ((j.b.e<int>)seeds).GetEnumerator();
						state = -3;
						break;
					case 1:
						state = -3;
						accumulator.Total--;
						if (accumulator.Total == 0) {
							DisposeInner();
							completed = true;
							return false;
						}
						int last = running;
						// XOR binds after the additions: running becomes (last + previous + Total)
						// XOR (1407124264 + innerCurrent), using the inner value fetched on the
						// previous call.
						running = last + previous + accumulator.Total ^ 1407124264 + innerCurrent;
						previous = last;
						break;
					default:
						completed = true;
						return false;
					}
					if (inner.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzJbnz97V3YbOrCjV1uUbBpIDVk()) {
						innerCurrent = inner.a;
						current = running;
						state = 1;
						completed = true;
						return true;
					}
					DisposeInner();
					inner = null;
					completed = true;
					return false;
				}
				finally {
					// Runs dispose when an exception escapes, so the inner enumerator is not left
					// open.
					if (!completed) {
						((g)this).vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni();
					}
				}
			}

			private void DisposeInner() {
				state = -1;
				if (inner != null) {
					inner.vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni();
				}
			}

			int h<int>.a {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			/// <summary>
			/// Resetting is not supported; a new pass needs another GetEnumerator call.
			/// </summary>
			[System.Diagnostics.DebuggerHidden]
			void f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzhMhB36XIppYjRUW() {
				throw new System.NotSupportedException();
			}

			object f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzixztx99lXudRrOJeUcz {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			[System.Diagnostics.DebuggerHidden]
			h<int> j.b.e<int>.GetEnumerator() {
				AccumulatingSequence sequence;
				if (state == -2 && initialThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId) {
					state = 0;
					sequence = this;
				}
				else {
					sequence = new AccumulatingSequence(0);
				}
				sequence.seedCopy = this.Seed;
				return sequence;
			}

			[System.Diagnostics.DebuggerHidden]
			f j.b.d.__n21c4278df02035e9a434a143() {
				return ((j.b.e<int>)this).GetEnumerator();
			}
		}

		internal sealed class SeedSequence : j.b.e<int>, j.b.d, h<int>, g, f {
			private int state;

			private int current;

			private int initialThreadId;

			private ValueHandler<int> handler;

			private int startCopy;

			public int Start;

			public ValueHandler<int> Handler;

			private int counter;

			[System.Diagnostics.DebuggerHidden]
			public SeedSequence(int initialState) {
				state = initialState;
				initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			}

			[System.Diagnostics.DebuggerHidden]
			void g.vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni() {
			}

			/// <summary>
			/// Yields 1, 2, 4, 8, 16, 32, then 5, 10, 20 and keeps doubling, with no end. The
			/// handler gets startCopy - 1468509133 on the first call and 57 when counter reaches
			/// 64. Five times a power of two is never 64, so the handler runs at most twice per
			/// pass.
			/// </summary>
			bool f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzJbnz97V3YbOrCjV1uUbBpIDVk() {
				switch (state) {
				case 0:
					state = -1;
					counter = 1;
					handler(startCopy - 1468509133);
					break;
				case 1:
					state = -1;
					counter += counter;
					if (counter == 64) {
						handler(counter - 7);
						counter = 5;
					}
					break;
				default:
					return false;
				}
				current = counter;
				state = 1;
				return true;
			}

			int h<int>.a {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			[System.Diagnostics.DebuggerHidden]
			void f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzhMhB36XIppYjRUW() {
				throw new System.NotSupportedException();
			}

			object f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzixztx99lXudRrOJeUcz {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			[System.Diagnostics.DebuggerHidden]
			h<int> j.b.e<int>.GetEnumerator() {
				SeedSequence sequence;
				if (state == -2 && initialThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId) {
					state = 0;
					sequence = this;
				}
				else {
					sequence = new SeedSequence(0);
				}
				sequence.startCopy = this.Start;
				sequence.handler = this.Handler;
				return sequence;
			}

			[System.Diagnostics.DebuggerHidden]
			f j.b.d.__n21c4278df02035e9a434a143() {
				return ((j.b.e<int>)this).GetEnumerator();
			}
		}

		internal sealed class MixedSequence : j.b.e<int>, j.b.d, h<int>, g, f {
			private int state;

			private int current;

			private int initialThreadId;

			private int seedCopy;

			public int Seed;

			private int remaining;

			private h<int> inner;

			[System.Diagnostics.DebuggerHidden]
			public MixedSequence(int initialState) {
				state = initialState;
				initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			}

			[System.Diagnostics.DebuggerHidden]
			void g.vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni() {
				int currentState = state;
				if (currentState == -3 || currentState == 1) {
					DisposeInner();
				}
			}

			/// <summary>
			/// Yields at most seven values, fewer if the inner sequence ends first. Each inner
			/// value is XORed with the seed, then with -303408083 when its low two bits are zero.
			/// After remaining drops, it is XORed with 599643507 ^ remaining when its low four bits
			/// are zero. Example: Seed 0 and a first inner value of 1 give 1; neither test hits, so
			/// 1 is yielded and remaining becomes 6.
			/// </summary>
			bool f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzJbnz97V3YbOrCjV1uUbBpIDVk() {
				bool completed = false;
				try {
					switch (state) {
					case 0:
						state = -1;
						remaining = 7;
						AccumulatingSequence source = new AccumulatingSequence(-2);
						source.Seed = seedCopy;
						inner = ((j.b.e<int>)source).GetEnumerator();
						state = -3;
						break;
					case 1:
						state = -3;
						// Checked before pulling again, so the eighth call ends the pass after
						// seven values.
						if (remaining == 0) {
							DisposeInner();
							completed = true;
							return false;
						}
						break;
					default:
						completed = true;
						return false;
					}
					if (inner.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzJbnz97V3YbOrCjV1uUbBpIDVk()) {
						int mixed = inner.a ^ seedCopy;
						if ((mixed & 3) == 0) {
							mixed ^= -303408083;
						}
						remaining--;
						if ((mixed & 15) == 0) {
							mixed ^= 599643507 ^ remaining;
						}
						current = mixed;
						state = 1;
						completed = true;
						return true;
					}
					DisposeInner();
					inner = null;
					completed = true;
					return false;
				}
				finally {
					if (!completed) {
						((g)this).vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni();
					}
				}
			}

			private void DisposeInner() {
				state = -1;
				if (inner != null) {
					inner.vmk336d7p83px6k9vd8uq7gs5masbyaufzjDUouiPtHxRvIuSDWCKWUT4qmkB5ni();
				}
			}

			int h<int>.a {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			[System.Diagnostics.DebuggerHidden]
			void f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzhMhB36XIppYjRUW() {
				throw new System.NotSupportedException();
			}

			object f.wuddsbpkf9mr8jdgxlpkfjgv3xbqua5ffzixztx99lXudRrOJeUcz {
				[System.Diagnostics.DebuggerHidden]
				get { return current; }
			}

			[System.Diagnostics.DebuggerHidden]
			h<int> j.b.e<int>.GetEnumerator() {
				MixedSequence sequence;
				if (state == -2 && initialThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId) {
					state = 0;
					sequence = this;
				}
				else {
					sequence = new MixedSequence(0);
				}
				sequence.seedCopy = this.Seed;
				return sequence;
			}

			[System.Diagnostics.DebuggerHidden]
			f j.b.d.__n21c4278df02035e9a434a143() {
				return ((j.b.e<int>)this).GetEnumerator();
			}
		}

		/// <summary>
		/// Callback through which SeedSequence pushes values into an Accumulator.
		/// </summary>
		internal delegate void ValueHandler<T>(T value);
	}
}
