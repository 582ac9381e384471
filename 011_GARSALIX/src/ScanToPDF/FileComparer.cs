using System;
using System.Collections.Generic;
using System.IO;

namespace ScanToPDF
{
    /// <summary>
    /// Represents a comparison operation to compare two <see cref="System.IO.File"/>.   
    /// This comparison is primarily used to sort a collection of <see cref="System.IO.File"/> objects 
    /// by a particular criteria.
    /// </summary>
    internal class FileComparer : IComparer<FileInfo>
    {
        #region Private Members
        FileCompareMode FileCompareMode = FileCompareMode.Name;
        bool SortByAscendingOrder = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FileComparer"/> class.
        /// </summary>
        /// <param name="fileCompareMode">The file compare mode.</param>
        /// <param name="sortByAscendingOrder">Whether or not the sort is performed by ascending order.</param>
        public FileComparer(FileCompareMode fileCompareMode, bool sortByAscendingOrder)
        {
            FileCompareMode = fileCompareMode;
            SortByAscendingOrder = sortByAscendingOrder;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Compares two <see cref="System.IO.File" /> and returns a value indicating whether 
        /// one is less than, equal to, or greater than the other.
        /// </summary>
        /// <param name="fiX">The first object to compare.</param>
        /// <param name="fiY">The second object to compare.</param>        
        /// <returns>
        /// A signed integer that indicates the relative values of <paramref name="fiX"/> and <paramref name="fiY"/>.   
        /// </returns>
        public int Compare(FileInfo fiX, FileInfo fiY)
        {
            // With None or a null file every pair compares equal, so the sort leaves no defined
            // order.
            if (FileCompareMode == FileCompareMode.None || fiX == null || fiY == null)
                return 0;

            int result = 0;

            if (FileCompareMode == FileCompareMode.Name)
            {
                result = String.Compare(fiX.Name, fiY.Name, System.StringComparison.Ordinal);
            }
            else if (FileCompareMode == FileCompareMode.Size)
            {
                // Size mode returns here and applies the direction itself; equal lengths give 0.
                short lt = -1;
                short gt = 1;
                if (!SortByAscendingOrder)
                {
                    lt = 1;
                    gt = -1;
                }

                return (fiX.Length == fiY.Length ? 0 : (fiX.Length < fiY.Length ? lt : gt));
            }
            else if (FileCompareMode == FileCompareMode.CreationDate || FileCompareMode == FileCompareMode.LastAccessDate || FileCompareMode == FileCompareMode.ModifiedDate)
            {
                // Now is only a placeholder; one of the three branches below always replaces both
                // values.
                DateTime dateFiX = DateTime.Now;
                DateTime dateFiY = DateTime.Now;
                if (FileCompareMode == FileCompareMode.CreationDate)
                {
                    dateFiX = fiX.CreationTime;
                    dateFiY = fiY.CreationTime;
                }
                else if (FileCompareMode == FileCompareMode.LastAccessDate)
                {
                    dateFiX = fiX.LastAccessTime;
                    dateFiY = fiY.LastAccessTime;
                }
                else if (FileCompareMode == FileCompareMode.ModifiedDate)
                {
                    dateFiX = fiX.LastWriteTime;
                    dateFiY = fiY.LastWriteTime;
                }
                result = DateTime.Compare(dateFiX, dateFiY);
            }

            // Name and date results are reversed here for descending order.
            return SortByAscendingOrder ? result : -result;
        }
        #endregion
    }
}
