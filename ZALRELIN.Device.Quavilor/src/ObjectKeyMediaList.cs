/*
 * Adds lookup by file path to an id-keyed media list; Find(string) returns the first item whose
 * path matches, ignoring case under the current culture, or null.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    internal class ObjectKeyMediaList<T, TI> : ObjectKeyDataItemList<T, TI> where T : class, TI, IDataItem where TI : class, IObjectIdKeyDataItem, IFileMedia
    {
        #region Item Get Method

        public TI Find(string path)
        {
            // 서로 다른 Id에 대해서 동일 Path가 존재하는 경우가 발생 이곳을 탐.
            foreach (TI info in this)
            {
                // The first match wins, so when two items have the same path the earlier one in
                // the list is returned.
                if (String.Equals(info.Path, path, StringComparison.CurrentCultureIgnoreCase))
                {
                    return info;
                }
            }
            return null;
        }

        #endregion
    }
}
