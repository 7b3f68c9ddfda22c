/*
 * Orders ClassSenderList objects by LastSMSTime, earliest first, as an IComparer usable by
 * Array.Sort or ArrayList.Sort.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BriteLin
{
    class CompareSenderList : IComparer
    {
        public CompareSenderList() { }

        public int Compare(object pFirstObject, object pObjectToCompare)
        {
            if (pFirstObject is ClassSenderList)
            {
                return DateTime.Compare(((ClassSenderList)pFirstObject).LastSMSTime, ((ClassSenderList)pObjectToCompare).LastSMSTime);
            }

            // Any other first argument compares as equal, so the sort decides its position.
            return 0;
        }
    }
}
