/*
 * Base of the input and output processor trees; holds the column map and links each processor to
 * its parent and children.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class CompositeProcessor
	{
		protected CompositeProcessor[] m_children = new CompositeProcessor[0];
		protected Hashtable m_colsMap;
		protected CompositeProcessor m_parent;

		public void SetColumns(Hashtable columnsMap)
		{
			m_colsMap = columnsMap;
		}
		
		/// <summary>
		/// Adopts, from all the given processors, those that have no parent and that IsParentOf
		/// accepts, so a processor claimed by an earlier call is never taken twice. The child list
		/// is replaced, not extended.
		/// </summary>
		public void SetChildren(Hashtable processors)
		{
		    List<CompositeProcessor> children = new List<CompositeProcessor>();
		    foreach (CompositeProcessor child in processors.Values)
			{
				if(child.m_parent == null && IsParentOf(child))
				{
					child.m_parent = this;
					children.Add(child);
				}
			}
			
			m_children = children.ToArray();
		}
		
		public bool HasChildren()
		{
		    return m_children.Length != 0;
		}
		
		protected abstract bool IsParentOf(CompositeProcessor child);
	}
}
