/*
 * Holds the photos of one PhotoFolder; photos enter through the base list's Add, since both
 * file-based Add overloads throw NotSupportedException.
 */
using System;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class PhotoList : DataItemList<Photo, IPhoto>, IPhotoList
    {
        private PhotoFolder folder;
        public PhotoList(PhotoFolder folder)
        {
            this.folder = folder;
        }

        public IPhoto Find(object id)
        {
            foreach (Photo p in this)
            {
                // id must be a boxed int, or the cast throws InvalidCastException; the first photo
                // with that Id is returned, else null.
                if (p.Id == (int)id)
                {
                    return p;
                }
            }
            return null;
        }

        public IPhoto Add(string destFileName)
        {
            throw new NotSupportedException();
        }

        public IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
        {
            throw new NotSupportedException();
        }
    }
}
