/*
 * Null-tolerant list helpers for summing, joining with a separator, testing for emptiness and
 * collecting friend IDs.
 */
using System.Collections.Generic;

namespace Mirelix
{
    public static class ClassExt
    {
        public static int Sum(List<int> list)
        {
            int sum = 0;
            // A null list sums to 0.
            if (list != null) foreach (int i in list) sum += i;
            return sum;
        }

        public static string TOString<T>(this List<T> list, string separator)
        {
            return list == null ? string.Empty : string.Join(separator, list);
        }

        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static List<string> ToIDs(this List<SocialFriend> friends)
        {
            List<string> ids = new List<string>();
            // Null friends are skipped, and a null list gives an empty list rather than null.
            if (friends != null) foreach (SocialFriend f in friends) if (f != null) ids.Add(f.ID);
            return ids;
        }
    }
}
