using System.Drawing;

namespace DevExpress.XtraEditors.ViewInfo {
	/// <summary>
	/// Provides information about elements of the XtraEdit control which contains hit-testing results.
	/// </summary>
	public class EditHitInfo {
		/// <summary>
		/// The protected EditHitInfo object's field which specify current hit info
		/// </summary>
		protected EditHitTest fHitTest;
        /// <summary>
        /// Indicates the hit info's position
        /// </summary>
		protected Point fHitPoint;
        /// <summary>
        /// Descriptor of the hit control's object parameters
        /// </summary>
		protected object fHitObject;
		/// <summary>
		/// Initializes a new instance of the EditHitInfo class.
		/// </summary>
		/// <param name="hitPoint">A Point structure that represents test position.</param>
		public EditHitInfo(Point hitPoint) : this() { fHitPoint = hitPoint; }
		/// <summary>
		/// Initializes a new instance of the EditHitInfo class. 
		/// </summary>
		public EditHitInfo() { Clear(); }        
		/// <summary>
		/// Gets a value that represents a null EditHitInfo.
		/// </summary>
		public bool IsEmpty { get { return IsEquals(Empty); } }
        /// <summary>
        /// Shared by every caller of Empty and built by the parameterless constructor, so it holds
        /// the cleared state. IsEmpty compares only HitTest and HitObject, so any cleared instance
        /// counts as empty whatever its HitPoint.
        /// </summary>
        private static readonly EditHitInfo empty = new EditHitInfo();
        /// <summary>
		/// Gets an empty hit code.
		/// </summary>
        public static EditHitInfo Empty { get { return empty; } }        
        /// <summary>
		/// Gets the object itself at the specified coordinates.
		/// </summary>
		public object HitObject { get { return fHitObject; } }
		/// <summary>
		/// Gets a Point structure that contains the coordinates at which the control was tested.
		/// </summary>
		public virtual Point HitPoint { get { return fHitPoint; } }
		/// <summary>
		/// 	<para>Gets a value defining the area of the control at the specified coordinates.</para>
		/// </summary>
		public EditHitTest HitTest { get { return fHitTest; } }   
        
        /// <summary>
		/// Clears the information.
		/// </summary>
		public virtual void Clear() {
			// Clear also runs from the constructors. EditHitInfo(Point) sets the point only after
			// this, so the given point is not overwritten.
			fHitTest = EditHitTest.None;
			// A far-off point, so a cleared info carries no usable position. IsEquals never looks
			// at it.
			fHitPoint = new Point(-10000, -10000);
			fHitObject = null;
		}
        /// <summary>
        /// Determines whether the specified instance is equal to another instance.
        /// </summary>
		public virtual bool IsEquals(EditHitInfo hitInfo) { 
			if (hitInfo == null) return false;
			// HitPoint is ignored and HitObject is compared by reference. Two hits on the same
			// element at different points are therefore equal.
			return HitTest == hitInfo.HitTest && HitObject == hitInfo.HitObject; 
		}
        /// <summary>
        /// Gets a value indicating whether test point has within an XtraEdit control.
        /// </summary>
        public virtual bool IsInEdit { get { return HitTest != EditHitTest.None; } }
		            
		/// <summary>
		/// Sets the hitedControl fields.
		/// </summary>
		/// <param name="newValue">TObject object which specifies  the hit's element descriptor</param>
		protected internal void SetHitObject(object newValue) { fHitObject = newValue; }
		/// <summary>
		/// Sets the hitTest field. 
		/// </summary>
		/// <param name="newValue">EditHitTest object which specifies hit's element</param>
		protected internal void SetHitTest(EditHitTest newValue) { fHitTest = newValue; }
		/// <summary>
		/// Sets the hitPoint property.
		/// </summary>
		/// <param name="newValue">Point which specifies hit info position</param>
		protected internal void SetHitPoint(Point newValue) { fHitPoint = newValue; }
        /// <summary>
        /// Assigns the information from the specified object to this object.
        /// </summary>
        /// <param name="hitInfo">The EditHitInfo object to be assigned from.</param>
		public virtual void Assign(EditHitInfo hitInfo) {
			// A null hitInfo throws here. Nothing is checked first.
			fHitObject = hitInfo.HitObject;
			// Copies the stored field, not the virtual HitPoint, so an override of HitPoint in
			// hitInfo's type does not change what is copied.
			fHitPoint = hitInfo.fHitPoint;
			fHitTest = hitInfo.HitTest;
		}            
	}
}
