/*
 * Collects Windows Forms menu items into a list that holds each item once, optionally tied to a
 * main form given at construction.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using RUNTIME.INHERITANCE;

namespace RUNTIME
{
	/// <summary>
	/// Summary description for CMenu.
	/// </summary>
	public class CMenu {
		private WGFStandartFormMain _parent;
		/// <summary>
		/// ArrayList.Contains checks for an existing entry before each insert, so adding an item
		/// that is already present is ignored and the original order is kept.
		/// </summary>
		private ArrayList _menuCollection = new ArrayList();

		#region Properties

		public MenuItem[] MenuCollection{
			get {
				// Copies the list into a new typed array on every read, so changing the returned
				// array does not alter the collection.
				return (MenuItem[])_menuCollection.ToArray(typeof(MenuItem));
			}
		}
		public WGFStandartFormMain Parent {
			get {return _parent;}
		}
		#endregion

		#region Constructor
		public CMenu(WGFStandartFormMain Parent) {
			_parent = Parent;
		}
		public CMenu() : this(null) { }
		#endregion

		#region Method
		public void Add(MenuItem menuItem) {
			if(!_menuCollection.Contains(menuItem))
				_menuCollection.Add(menuItem);
		}
		public void Add(Menu.MenuItemCollection menuItemCollection) {
			foreach(MenuItem item in menuItemCollection) {
				if(!_menuCollection.Contains(item))
					_menuCollection.Add(item);
			}
		}
		#endregion
	}
}
