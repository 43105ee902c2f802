/*
 * Recycles fixed-size byte buffers through a locked stack: New pops a returned buffer or allocates
 * SIZE bytes, and Delete pushes one back.
 */
using System.Collections.Generic;

internal class ByteArrayPool {
	public static int SIZE = 1460;
	Stack<byte[]> pool;
	public ByteArrayPool(int capacity){
		pool = new Stack<byte[]> (capacity);
	}
	public byte[] New(){
		lock (pool) {
			if (pool.Count == 0) {
				return new byte[SIZE];
			}
			return pool.Pop ();
		}
	}
	public void Delete(byte[] data){
		lock (pool) {
			pool.Push(data);
		}
	}
	public void Clear(){
		lock (pool) {
			pool.Clear ();
		}
	}
}
