/*
 * Turns LitJson trees from service responses into the plugin's DTOs. An upload success body
 * becomes a PackageUploadResponseDto, an error body becomes an ErrorResponseDto whose field-level
 * messages are flattened into one list, and a folder array becomes a PackageFolderDto array. Null
 * values fall back to defaults such as empty strings, false, zero or DateTime.MinValue, but only
 * some fields first check that their key exists.
 */
namespace WelreRio.VS.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using API.Enums;
    using LitJson;
    using Models;

    public static class DataMapper
    {
        public static PackageUploadResponseDto MapUploadResponseContentToPackageUploadResponseDto(JsonData data)
        {
            // packageData counts only when the key exists and its value is non-null. Without it,
            // the enums become Any and Pending and PackageData is an empty PackageDetailsDto.
            var hasPackageData = data.Keys.Contains("packageData") && data["packageData"] != null;
            // Enum.Parse takes either a member name or a numeric string and throws if the text
            // matches neither. It returns object, so the cast to the enum happens in the
            // initializer below.
            var executionAgent = hasPackageData
                ? Enum.Parse(
                    typeof(ExecutionAgentType),
                    data["packageData"]["executionAgentType"].ToString())
                : ExecutionAgentType.Any;
            var packageUploadStatus = hasPackageData
                ? Enum.Parse(typeof(PackageUploadStatus), data["packageData"]["uploadStatus"].ToString())
                : PackageUploadStatus.Pending;

            // Stays an empty array rather than null when warnings is absent or null, so callers
            // can read Length without a null check.
            var warnings = new string[0];
            if (data.Keys.Contains("warnings") && data["warnings"] != null)
            {
                // Copies each warning by index through ToString, so a two-item JSON array becomes
                // a two-element string array.
                warnings = new string[data["warnings"].Count];
                for (var index = 0; index < data["warnings"].Count; index++)
                {
                    warnings[index] = data["warnings"][index].ToString();
                }
            }

            // BasePackageId is left null when missing, while the package's string fields default
            // to empty strings.
            return new PackageUploadResponseDto
            {
                PackageData = !hasPackageData
                    ? new PackageDetailsDto()
                    : new PackageDetailsDto
                    {
                        Id = data["packageData"]["id"] != null ? (string)data["packageData"]["id"] : string.Empty,
                        Name = data["packageData"]["name"] != null
                            ? (string)data["packageData"]["name"]
                            : string.Empty,
                        Description = data["packageData"]["description"] != null
                            ? (string)data["packageData"]["description"]
                            : string.Empty,
                        Folder = data["packageData"]["folder"] != null
                            ? (string)data["packageData"]["folder"]
                            : string.Empty,
                        HasNonDecryptedSensitiveValues = data["packageData"]["hasNonDecryptedSensitiveValues"] != null
                            ? (bool)data["packageData"]["hasNonDecryptedSensitiveValues"]
                            : false,
                        ExecutionAgentType = (ExecutionAgentType)executionAgent,
                        UploadStatus = (PackageUploadStatus)packageUploadStatus
                    },
                Warnings = warnings,
                BasePackageId = data.Keys.Contains("basePackageId") && data["basePackageId"] != null ? (string)data["basePackageId"] : null
            };
        }

        public static ErrorResponseDto MapUploadResponseContentToErrorResponseDto(JsonData data)
        {
            var errors = new List<string>();
            // errors is read as an object whose keys each map to an array of messages, and all the
            // arrays go into one list. For example, {"name":["a"],"folder":["b","c"]} gives three
            // entries.
            if (data.Keys.Contains("errors") && data["errors"] != null)
            {
                foreach (var key in data["errors"].Keys)
                {
                    var dataArray = data["errors"][key];
                    for (var index = 0; index < dataArray.Count; index++)
                    {
                        errors.Add(data["errors"][key][index].ToString());
                    }
                }
            }

            // Only dateUploaded and id check that their key exists before reading it; status,
            // title and detail check only for null. DateUploaded is parsed from its text with
            // DateTime.Parse under the current culture.
            return new ErrorResponseDto
            {
                Status = data["status"] != null ? (int)data["status"] : 0,
                Title = data["title"] != null ? (string)data["title"] : string.Empty,
                Detail = data["detail"] != null ? (string)data["detail"] : string.Empty,
                DateUploaded = data.Keys.Contains("dateUploaded")
                    ? data["dateUploaded"] != null
                        ? DateTime.Parse(data["dateUploaded"].ToString())
                        : DateTime.MinValue
                    : DateTime.MinValue,
                Id = data.Keys.Contains("id") ? data["id"] != null ? (string)data["id"] : string.Empty : string.Empty,
                Errors = errors
            };
        }

        public static PackageFolderDto[] MapFoldersResponseContentToPackageFolderDtoList(JsonData data)
        {
            // data must be a JSON array, and each element yields one folder in the same order. A
            // null name or packageCount is replaced by an empty string or 0 before the explicit
            // conversion.
            return Enumerable.Range(0, data.Count).Select(
                    index => new PackageFolderDto
                    {
                        Name = (string)(data[index]["name"] ?? string.Empty),
                        PackageCount = (int)(data[index]["packageCount"] ?? 0)
                    })
                .ToArray();
        }
    }
}
