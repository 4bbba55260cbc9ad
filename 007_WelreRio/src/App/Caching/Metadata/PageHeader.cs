/*
 * Holds a page header's values in settable fields with no checks or conversion. Any range rule, or
 * any agreement between the item and chunk counts and the MetaDataMode content type, must be kept
 * by the code that fills them.
 */
using App.Formats;

namespace App.Caching.Metadata
{
  internal class PageHeader
  {
    int pageId;
    long unknown01;
    MetaDataMode pageContentType;
    short numberOfItems;
    short numberOfChunks;
    short unknown02;

    internal int PageId
    {
      get { return pageId; }
      set { pageId = value; }
    }

    internal long Unknown01
    {
      get { return unknown01; }
      set { unknown01 = value; }
    }

    internal MetaDataMode PageContentType
    {
      get { return pageContentType; }
      set { pageContentType = value; }
    }

    internal short NumberOfItems
    {
      get { return numberOfItems; }
      set { numberOfItems = value; }
    }

    internal short NumberOfChunks
    {
      get { return numberOfChunks; }
      set { numberOfChunks = value; }
    }

    internal short Unknown02
    {
      get { return unknown02; }
      set { unknown02 = value; }
    }

  }
}
