/*
 * Holds the fields of one page header as plain get/set properties, with no parsing, checks or
 * defaults of its own, so every value is whatever the code that fills it assigns.
 */
using System;

namespace WelreRio.Sas.Internal
{
    class PageHeader
    {
        private int _pageId;

        internal int PageId
        {
            get { return _pageId; }
            set { _pageId = value; }
        }
        private long _unknown01;

        internal long Unknown01
        {
            get { return _unknown01; }
            set { _unknown01 = value; }
        }
        private PageType _pageContentType;

        internal PageType PageContentType
        {
            get { return _pageContentType; }
            set { _pageContentType = value; }
        }
        /// <summary>
        /// The item and chunk counts are 16-bit, so they can only hold values from -32768 to 32767.
        /// </summary>
        private Int16 _numberOfItems;

        internal Int16 NumberOfItems
        {
            get { return _numberOfItems; }
            set { _numberOfItems = value; }
        }
        private Int16 _numberOfChunks;

        internal Int16 NumberOfChunks
        {
            get { return _numberOfChunks; }
            set { _numberOfChunks = value; }
        }
        private Int16 _unknown02;

        internal Int16 Unknown02
        {
            get { return _unknown02; }
            set { _unknown02 = value; }
        }
    }
}
