/*
 * Internal enums for REST requests, covering action kinds, where data is placed, HTTP verbs and
 * pagination style.
 */
namespace WelreRio.Rest.Importer.Base
{
  /// <summary>
  /// The values are distinct powers of two, so they combine bitwise; for example, Create | Update
  /// gives 6.
  /// </summary>
  internal enum ActionType
  {
    None = 0,
    Read = 1,
    Create = 2,
    Update = 4,
    Upsert = 8,
    Delete = 16,
  }

  internal enum DataLocation
  {
    Query,
    Header,
    Path,
    Cookie,
    Body
  }

  internal enum HttpMethod
  {
    GET, POST, PUT, DELETE, PATCH, OTHER
  }

  internal enum PaginationStyle
  {
    None,
    Offset,
    Page
  }
}
