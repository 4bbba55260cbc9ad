// Stand-in for the LinqToXsd runtime: a live list view over the child elements of one name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Xml.Schema.Linq
{
    public class XTypedList<T> : IList<T> where T : XTypedElement
    {
        private readonly XTypedElement m_container;
        private readonly XName m_name;

        public XTypedList(XTypedElement container, ILinqToXsdTypeManager typeManager, XName name)
        {
            m_container = container;
            m_name = name;
        }

        public static XTypedList<T> Initialize(XTypedElement container, ILinqToXsdTypeManager typeManager, IEnumerable<T> values, XName name)
        {
            var list = new XTypedList<T>(container, typeManager, name);
            foreach (var value in values)
                list.Add(value);
            return list;
        }

        private List<XElement> Elements => m_container.Untyped.Elements(m_name).ToList();

        private static T Wrap(XElement xe)
        {
            var typed = (T)Activator.CreateInstance(typeof(T));
            typed.Untyped = xe;
            return typed;
        }

        private XElement Detach(T item)
        {
            var element = item.Untyped;
            if (element.Parent != null)
            {
                element = new XElement(element);
                item.Untyped = element;
            }
            element.Name = m_name;
            return element;
        }

        public T this[int index]
        {
            get => Wrap(Elements[index]);
            set => Elements[index].ReplaceWith(Detach(value));
        }

        public int Count => Elements.Count;
        public bool IsReadOnly => false;

        public void Add(T item)
        {
            var last = Elements.LastOrDefault();
            if (last != null)
                last.AddAfterSelf(Detach(item));
            else
                m_container.Untyped.Add(Detach(item));
        }

        public void Insert(int index, T item)
        {
            var elements = Elements;
            if (index == elements.Count)
                Add(item);
            else
                elements[index].AddBeforeSelf(Detach(item));
        }

        public void Clear() => Elements.ForEach(e => e.Remove());
        public int IndexOf(T item) => Elements.IndexOf(item?.Untyped);
        public bool Contains(T item) => IndexOf(item) >= 0;

        public bool Remove(T item)
        {
            var index = IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index) => Elements[index].Remove();

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
                array[arrayIndex++] = item;
        }

        public IEnumerator<T> GetEnumerator() => Elements.Select(Wrap).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
