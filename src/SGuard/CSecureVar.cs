namespace SGuard
{
	/// <summary>
	/// Keeps a value masked in memory: its bytes are XOR-ed with a fresh random key in one of
	/// STRG_NUM slots, and each Set moves it to another slot and leaves garbage in the old one.
	/// </summary>
	public class CSecureVar<T> where T : unmanaged
	{
		static readonly System.Random s_random = new System.Random();

		DATA_STRG[] m_storage = new DATA_STRG[Constants.STRG_NUM];
		int m_index;
		byte m_key;

		public CSecureVar()
		{
			Set(default(T));
		}

		public void Set(T value)
		{
			byte[] garbage = new byte[Constants.STRG_BUF_LEN];
			s_random.NextBytes(garbage);
			m_storage[m_index].acStorage = garbage;
			m_storage[m_index].bActive = false;

			m_index = s_random.Next(Constants.STRG_NUM);
			m_key = (byte)s_random.Next(1, 256);

			byte[] data = new byte[Constants.STRG_BUF_LEN];
			System.Runtime.InteropServices.MemoryMarshal.Write(data, in value);
			for (int i = 0; i < data.Length; i++)
				data[i] ^= m_key;

			m_storage[m_index].acStorage = data;
			m_storage[m_index].bActive = true;
		}

		public T Get()
		{
			byte[] data = (byte[])m_storage[m_index].acStorage.Clone();
			for (int i = 0; i < data.Length; i++)
				data[i] ^= m_key;
			return System.Runtime.InteropServices.MemoryMarshal.Read<T>(data);
		}
	}
}
