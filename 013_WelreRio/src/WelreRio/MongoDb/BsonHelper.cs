using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;


namespace WelreRio.MongoDb
{
    internal static class BsonHelper
    {
        #region Constants

        private const string InvalidJsonString_1P = @"The specified string is not a valid JSON. Details: {0}";

        #endregion

        #region Methods

        /// <summary>
        /// Retrieves all the inner <see cref="BsonDocument"/>'s from a string.
        /// </summary>
        /// <param name="data">Must be a valid JSON string to retrieve the data from, the root JSON tag will be removed
        /// while processing.</param>
        public static List<BsonDocument> RetrieveBsonDocumentsFromString(string data)
        {
            List<BsonDocument> result = new List<BsonDocument>();

            // Wrapping lets a bare top-level array be parsed, which BsonDocument.Parse alone
            // rejects. For example, [{"a":1},{"b":2}] becomes {"root":[{"a":1},{"b":2}]}.
            BsonDocument input = BsonDocument.Parse(AddRootJsonElement(data));
            
            // Array items must be documents, because AsBsonDocument throws on scalars. A scalar
            // root value adds nothing. For example, {"a":1} yields one document and
            // [{"a":1},{"b":2}] yields two.
            foreach (var document in input.Values)
                if (document.IsBsonArray)
                    result.AddRange(document.AsBsonArray.Values.Select(a =>a.AsBsonDocument));
                else if (document.IsBsonDocument)
                    result.Add(document.AsBsonDocument);

            return result;
        }

        /// <summary>
        /// Validates the string to match JSON syntax.
        /// </summary>
        /// <param name="jsonString">String to be validated.</param>
        /// <param name="addRoot">The string does not contain the root element (an array by default) which will cause the validation to always fail. Use <c>true</c> to
        /// to validate the string as is and fail. Otherwise, will add the generic root node prior to validating the string.</param>
        /// <param name="msg">Reference to a string to contain the error message, if the validation fails.</param>
        /// <returns>
        /// <c>true</c> if the string successfully passed the validation, <c>false</c> otherwise.
        /// </returns>
        public static bool IsValidJsonSyntax(string jsonString, bool addRoot, out string msg)
        {
            msg = string.Empty;

            try
            {
                // A null or empty string counts as valid.
                if (!string.IsNullOrEmpty(jsonString))
                    BsonDocument.Parse(addRoot ? AddRootJsonElement(jsonString) : jsonString);
            }
            catch (Exception ex)
            {
                // Only the parser's message is kept; the exception itself is dropped.
                msg = string.Format(InvalidJsonString_1P, ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The input is inserted unescaped, so it must itself be a complete JSON value.
        /// </summary>
        public static string AddRootJsonElement(string jsonString) { return "{\"root\":" + jsonString + "}"; }

        /// <summary>
        /// Changes the document in place.
        /// </summary>
        public static void RemoveEmptyElementsInDocument(BsonDocument document)
        {
            ICollection<BsonElement> emptyElementsCollection = new List<BsonElement>();

            // Removal waits until after the loop because changing the elements while enumerating
            // them would throw. An empty subdocument or array counts as empty, since All is true
            // on an empty sequence. So {"a":{},"b":[null],"c":1} keeps only "c".
            foreach (BsonElement bsonElement in document.Elements)
            {
                // Handle null values first, if the element is a document of null empty values, remove the empty document.
                if (_IsBsonValueEmpty(bsonElement.Value))
                    emptyElementsCollection.Add(bsonElement);

                // Handle the recursion of the subdocuments
                else if (bsonElement.Value.IsBsonDocument) RemoveEmptyElementsInDocument(bsonElement.Value.AsBsonDocument);
                // If the value is an array containing document values
                else if (bsonElement.Value.IsBsonArray) _RemoveEmptyValuesInArray(bsonElement.Value.AsBsonArray);
            }

            // Remove the empty documents
            foreach (BsonElement bsonElement in emptyElementsCollection)
                document.RemoveElement(bsonElement);
        }

        private static void _RemoveEmptyValuesInArray(BsonArray array)
        {
            ICollection<BsonValue> emptyValuesCollection = new List<BsonValue>();

            foreach (BsonValue value in array.Values)
            {
                // array.Remove drops the first equal value. Equal empty values are
                // interchangeable, so the removals still take out exactly the collected count.
                if (_IsBsonValueEmpty(value))
                    emptyValuesCollection.Add(value);

                // If the value is a subdocument
                else if (value.IsBsonDocument) RemoveEmptyElementsInDocument(value.AsBsonDocument);
                // If the value is an array containing document values
                else if (value.IsBsonArray) _RemoveEmptyValuesInArray(value.AsBsonArray);
            }

            foreach (BsonValue value in emptyValuesCollection)
                array.Remove(value);
        }

        /// <summary>
        /// Checks if all the elements of a BSON document are null (including the nested subdocuments.
        /// </summary>
        private static bool _IsBsonValueEmpty(BsonValue element)
        {
            // Base case.
            // The element itself is null.
            if (element.IsBsonNull) return true;

            // The element is a nested document and all its elements are null.
            if (element.IsBsonDocument)
                return element.AsBsonDocument.Elements.All(a => _IsBsonValueEmpty(a.Value));

            // The element is an array and all its values are null.
            return element.IsBsonArray && element.AsBsonArray.Values.All(_IsBsonValueEmpty);
        }

        /// <summary>
        /// Checks if the value is a document or an array
        /// </summary>
        /// <param name="value">A value to be checked.</param>
        /// <returns>
        /// If the value is a document or an array, returns the converted JSON string of the value,
        /// otherwise, returns the default <see cref="BsonValue.ToString()"/> conversion of the specified value.
        /// </returns>
        public static string GetValueAsString(BsonValue value)
        {
            // Documents and arrays come back as JSON. Other values use ToString, so a string value
            // comes back without quotes.
            return value.IsBsonArray || value.IsBsonDocument ? value.ToJson() : value.ToString();
        }

        #endregion
    }
}
