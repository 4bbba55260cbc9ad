/*
 * Describes one REST action found in an imported specification: its HTTP method, path,
 * description, resource name and optional id, plus mutable lists of request fields and parameters.
 * The typed lists are exposed directly for the code that fills them, while GetFields and
 * GetParameters hand out interface-typed copies.
 */
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal class ActionEntity<TField, TParameter> : IActionEntity
        where TField : IFieldEntity
        where TParameter : IParameterEntity
    {
        /// <summary>
        /// The constructor overwrites this value through ResourceName.
        /// </summary>
        private string resourceName = string.Empty;
        private string id;

        private readonly HttpMethod httpMethod;
        private readonly string path;
        private readonly string description;
        private string resultExpression;
        private string name;

        private ActionType actionType;
        private List<TField> request;

        private readonly List<TParameter> parameters;

        public ActionEntity(HttpMethod method, ActionType actionType, string path, string description, 
            string resourceName, string id = null)
        {
            httpMethod = method;
            ActionType = actionType;
            this.path = path;
            this.description = description;
            ResourceName = resourceName;
            Id = id;
            Fields = new List<TField>();
            parameters = new List<TParameter>();
        }

        public HttpMethod Method
        {
            get { return httpMethod; }
        }

        public string Path
        {
            get { return path; }
        }

        public string Description
        {
            get { return description; }
        }

        public string ResultExpression
        {
            get { return resultExpression; }
            set { resultExpression = value; }
        }

        public string Name
        {
            get { return name; }
            // Only derived classes can set Name, and within this class it stays null.
            protected set { name = value; }
        }

        public string ResourceName
        {
            get { return resourceName; }
            // Collapses each " - " to a single space, so "Pet - Store" becomes "Pet Store". A null
            // value throws NullReferenceException, so callers must pass a string.
            set { resourceName = value.Replace(" - ", " "); }
        }

        public string Id
        {
            // Falls back to Path when no id was given or it is empty. For example, an id of null
            // with path "/pets" gives Id "/pets".
            get { return string.IsNullOrEmpty(id) ? Path : id; }
            set { id = value; }
        }

        public ActionType ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }
        public List<TField> Fields
        {
            get { return request; }
            // The constructor starts Fields as an empty list, and derived classes may replace it
            // with another.
            protected set { request = value; }
        }

        public List<TParameter> Parameters
        {
            get { return parameters; }
        }


        public System.Collections.Generic.ICollection<IFieldEntity> GetFields()
        {
            // Returns a new list holding the same items, so adding to or removing from the result
            // leaves Fields untouched.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<IFieldEntity>(Fields));
        }

        public System.Collections.Generic.ICollection<IParameterEntity> GetParameters()
        {
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<IParameterEntity>(Parameters));
        }
    }
}
