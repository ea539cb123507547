namespace NordaVex.Helpers
{
    static class Extensions
    {
        /// <summary>
        /// Returns the index of the first place search occurs in buff, or -1 if it doesn't. For
        /// example, {1,2,3,2,3} with {2,3} gives 1.
        /// </summary>
        public static int Find(this byte[] buff, byte[] search)
        {
            // An empty pattern gives -1, not 0.
            if (search.Length == 0)
                return -1;

            // enumerate the stream  
            for (int start = 0; start <= buff.Length - search.Length; start++)
            {
                // found a match on the first byte  
                if (buff[start] == search[0])
                {
                    // i lives outside the loop, so reaching search.Length means every byte
                    // matched.
                    int i;
                    // traverse rest of the bytes  
                    for (i = 1; i < search.Length; i++)
                    {
                        // if not equal. break  
                        if (buff[start + i] != search[i])
                            break;
                    }
                    // found a match. return start position  
                    if (i == search.Length)
                        return start;
                }
            }

            return -1;
        }
    }
}
