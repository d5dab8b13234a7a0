/*
 * Keeps a rectangular grid of reference-type cells as a list of columns, Items[x][y], and lets
 * callers address it in biased coordinates running from MinX/MinY up to, but not including,
 * MaxX/MaxY. Each accessor subtracts the bias (GetTrueIndex) before touching storage, and
 * ErrorCheckIndex checks that storage index against the real list sizes, either throwing or
 * reporting failure. Within this class only Resize changes the storage shape, and it passes the
 * cells it reports as added or removed to overridable hooks. Lookups by element (GetIndex and the
 * neighbour, direction, shift, swap and distance helpers built on it) scan the whole grid through
 * GridEnumerator. Writes through public Set raise OnGridChanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Linq;

/// <summary>
/// Plain coordinate pair used for both public (biased) and storage (true) coordinates, so the
/// caller must know which kind it holds.
/// </summary>
public struct Index {
	public int x;
	public int y;

	public Index (int inX, int inY) {
		x = inX;
		y = inY;
	}

	/// <summary>
	/// Pads each part to at least two digits, so (3,7) prints as "(03,07)".
	/// </summary>
	public override string ToString () {
		string x = this.x.ToString("00");
		string y = this.y.ToString ("00");
		return string.Format ("({0},{1})", x, y);
	}

	/// <summary>
	/// Sentinel returned by lookups that find nothing, with both parts set to int.MinValue.
	/// </summary>
	public static Index Invalid {
		get
		{
			return new Index (int.MinValue, int.MinValue);
		}
	}

	/// <summary>
	/// Detects only the sentinel, not grid bounds: an Index with either part equal to int.MinValue
	/// is invalid and anything else passes; Grid.IsValidIndex does the range check.
	/// </summary>
	public bool IsValid() {
		return (x != int.MinValue) && (y != int.MinValue);
	}
}

/// <summary>
/// Null marks an empty cell throughout: Clear writes null, and the element lookups skip null cells.
/// </summary>
public class Grid<T> where T : class, new() {
	public delegate void GridChangedHandler();

	/// <summary>
	/// Outer list indexed by storage x, each inner list (one column) by storage y; Resize keeps
	/// every column at the current height.
	/// </summary>
	private List<List<T>> _items = new List<List<T>> ();

	protected bool createNewInsteadOfDefault {
		get {
			return _createNewInsteadOfDefault;
		}
	}

	protected List<List<T>> Items {
		get {
			return _items;
		}
	}

	private int _width;
	private int _height;

	/// <summary>
	/// Offsets from storage to public coordinates: with biasX = -2 and width 5, public x runs from
	/// -2 to 2 and public x = 0 lives in column 2.
	/// </summary>
	private int _biasX;
	private int _biasY;

	/// <summary>
	/// Chooses whether Resize fills new cells through Utilities.ResizeWithNew or
	/// Utilities.ResizeWithDefault.
	/// </summary>
	private bool _createNewInsteadOfDefault;
	/// <summary>
	/// Raised by InvokeGridChanged, which every public Set calls, including each cell Clear touches
	/// and each cell Shift writes.
	/// </summary>
	public Grid<T>.GridChangedHandler OnGridChanged;

	public Grid(): this (new GridParameters()) {}

	public Grid(GridParameters inParameters) {
		Resize(inParameters);
	}

	public int Width {
		get {
			return _width;
		}
	}

	public int Height {
		get {
			return _height;
		}
	}

	public int Size { get { return Width * Height; } }

	public int MinX { get { return _biasX; } }
	/// <summary>
	/// Exclusive upper bound; MaxY works the same way.
	/// </summary>
	public int MaxX { get { return MinX + _width; } }

	public int MinY { get { return _biasY; } }
	public int MaxY { get { return MinY + _height; } }

	/// <summary>
	/// Goes through public Set, so OnGridChanged fires once per cell, 100 times for a 10 by 10
	/// grid; the shape and the element hooks are untouched.
	/// </summary>
	public void Clear() {
		for(int x = MinX; x < MaxX; x++) {
			for(int y = MinY; y < MaxY; y++) {
				Set(x, y, null);
			}
		}
	}

	/// <summary>
	/// Applies only what is given or differs: the flag and the biases only when they have a value,
	/// the shape only when width or height differs. The flag is updated first so cells created in
	/// this call use the new fill mode. Biases are applied last and move no stored cells, so
	/// changing them relabels every cell's public coordinates.
	/// </summary>
	public virtual void Resize(GridParameters inGridParameters) {
		if(inGridParameters.createNewInsteadOfDefault != null)
		{
			bool newValue = inGridParameters.createNewInsteadOfDefault.Value;
			if(newValue != _createNewInsteadOfDefault)
			{
				_createNewInsteadOfDefault = newValue;
			}
		}

		if(_width != inGridParameters.width 
			|| _height != inGridParameters.height) {

			// New columns start empty and are filled to the new height by the loop below.
			if(Items.Count < inGridParameters.width) {
				while(Items.Count < inGridParameters.width) {
					Items.Add(new List<T>());
				}
			}

			if(Items.Count > inGridParameters.width) {
				while(Items.Count > inGridParameters.width) {
					Items.RemoveAt(Items.Count - 1);
				}
			}

			// Every column whose length differs from the new height, new empty ones included, is
			// grown or shrunk; the returned record says which way and which elements, and each
			// element goes to the matching hook.
			for(int listIndex = 0; listIndex < Items.Count; listIndex++) {
				List<T> list = Items[listIndex];
				if(list.Count != inGridParameters.height) {
					Utilities.ResizeRecord<T> listResult;

					if(_createNewInsteadOfDefault) {
						listResult = Utilities.ResizeWithNew(list, inGridParameters.height);
					} else {
						listResult = Utilities.ResizeWithDefault(list, inGridParameters.height);
					}

					if(listResult.result != Utilities.ListResizeResult.None && listResult.elements != null) {
						foreach(T t in listResult.elements) {
							if(listResult.result == Utilities.ListResizeResult.Grew){
								OnElementAdded(t);
							} else {
								OnElementRemoved(t);
							}
						}
					}
				}
			}

			// Stored only after the columns are reshaped, so the hooks still see the old Width and
			// Height.
			_width = inGridParameters.width;
			_height = inGridParameters.height;
		}

		if(inGridParameters.biasX.HasValue) {
			int newValue = inGridParameters.biasX.Value;
			if(newValue != _biasX) {
				_biasX = newValue;
			}
		}

		if(inGridParameters.biasY.HasValue) {
			int newValue = inGridParameters.biasY.Value;
			if(newValue != _biasY) {
				_biasY = newValue;
			}
		}
	}

	/// <summary>
	/// Hooks for subclasses, called once per element Resize reports as added or removed; empty
	/// here.
	/// </summary>
	protected virtual void OnElementAdded(T inAdded) {}
	protected virtual void OnElementRemoved(T inRemoved) {}

	/// <summary>
	/// Checks public coordinates, Min inclusive and Max exclusive, whereas ErrorCheckIndex checks
	/// storage indices.
	/// </summary>
	public bool IsValidIndex(Index inIndex) {
		return inIndex.x >= MinX && inIndex.x < MaxX &&
		inIndex.y >= MinY && inIndex.y < MaxY; 
	}

	public Index GetBiasedIndex(int inX, int inY) {
		return GetBiasedIndex(new Index(inX, inY));
	}

	/// <summary>
	/// Storage to public by adding the bias; GetTrueIndex is the inverse.
	/// </summary>
	public Index GetBiasedIndex(Index inIndex) {
		int x = inIndex.x + _biasX;
		int y = inIndex.y + _biasY;

		return new Index(x, y);
	}

	public Index GetTrueIndex(int inX, int inY) {
		return GetTrueIndex(new Index(inX, inY));
	}

	/// <summary>
	/// Public to storage: with biasX = -2, public x = 1 maps to column 3.
	/// </summary>
	public Index GetTrueIndex(Index inIndex) {
		int x = inIndex.x - _biasX;
		int y = inIndex.y - _biasY;
		
		return new Index(x, y);
	}

	/// <summary>
	/// Out of range it throws ArgumentOutOfRangeException by default, or returns null when
	/// inPermitOutOfBounds is set, so a null result can mean an empty cell or an outside position.
	/// </summary>
	public T Get(Index inIndex, bool inPermitOutOfBounds = false) {
		Index trueIndex = GetTrueIndex(inIndex);
		bool errorValue = ErrorCheckIndex(trueIndex, !inPermitOutOfBounds);
		if(errorValue && inPermitOutOfBounds) { 
			return null;
		}

		return Items[trueIndex.x][trueIndex.y];
	}

	public T Get(int inX, int inY, bool inPermitOutOfBounds = false) {
		return Get(new Index(inX, inY), inPermitOutOfBounds);
	}

	/// <summary>
	/// Collects matching cells in column-major order, null cells included if the condition accepts
	/// null; a null condition yields an empty list. foreach works through GridEnumerator's MoveNext
	/// and Current.
	/// </summary>
	public IEnumerable<T> GetWhere(Func<T, bool> inCondition) {
		List<T> retValue = new List<T>(Size / 2);

		if(inCondition != null) {
			foreach(T t in this) {
				if(inCondition(t)) {
					retValue.Add(t);
				}
			}
		}

		return retValue;
	}

	/// <summary>
	/// Skips null cells and compares with Equals, so Contains(null) is always false; the scan
	/// covers the whole grid even after a match.
	/// </summary>
	public bool Contains(T inElement) {
		IEnumerable<T> foundElements = GetWhere((T element) => {
			return element != null && element.Equals(inElement);
		});

		return foundElements.Count() > 0;
	}

	/// <summary>
	/// Returns the public index of the first non-null cell equal to inElement, scanning columns
	/// left to right and each column from MinY up, or Index.Invalid if none matches.
	/// </summary>
	public Index GetIndex(T inElement) {
		GridEnumerator enumerator = GetEnumerator();
		while(enumerator.MoveNext()) {
			if(enumerator.Current != null) {

				if(enumerator.Current.Equals(inElement)) {
					return enumerator.GetIndex();
				}
			}
		}

		return Index.Invalid;
	}

	/// <summary>
	/// Returns neighbours in the order up (y+1), right, down, left, skipping positions outside the
	/// grid but keeping null cells; the list is empty if inElement is not in the grid.
	/// </summary>
	public List<T> GetCardinalAdjacent(T inElement) {
		List<T> inItems = new List<T>();

		Index index = GetIndex (inElement);
		if (index.IsValid ()) {
			for(int i = 0; i < 4; i++) {
				Index adjacentIndex = Index.Invalid;
				switch(i) {
				case 0: {
					adjacentIndex = new Index(index.x, index.y + 1);
					break;
				}

				case 1: {
					adjacentIndex = new Index(index.x + 1, index.y );
					break;
				}

				case 2: {
					adjacentIndex = new Index(index.x , index.y - 1);
					break;
				}

				case 3: {
					adjacentIndex = new Index(index.x - 1, index.y  );
					break;
				}
				}

				// Neighbours are built in public coordinates and converted before the non-throwing
				// range check.
				Index neighborIndex = GetTrueIndex(adjacentIndex);
				bool isErrorValue = ErrorCheckIndex(neighborIndex, false);
				if(isErrorValue == false) {
					T neighbor = Items[neighborIndex.x][neighborIndex.y];
					inItems.Add (neighbor);
				}
			}

		}

		return inItems;
	}

	/// <summary>
	/// Appends diagonals to the cardinal list in the order up-left, down-left, up-right,
	/// down-right, so an inner cell gives 8 entries and a corner 3.
	/// </summary>
	public List<T> GetCardinalAndDiagonalAdjacent(T inElement) {
		List<T> inItems = GetCardinalAdjacent(inElement);

		Index index = GetIndex (inElement);
		if (index.IsValid ()) {
			
			for(int i = 0; i < 4; i++) {
				Index adjacentIndex = Index.Invalid;
				switch(i) {
				case 0: {
					adjacentIndex = new Index(index.x -1 , index.y + 1);
					break;
				}
					
				case 1: {
					adjacentIndex = new Index(index.x - 1, index.y - 1);
					break;
				}
					
				case 2: {
					adjacentIndex = new Index(index.x + 1, index.y + 1);
					break;
				}
					
				case 3: {
					adjacentIndex = new Index(index.x + 1, index.y - 1);
					break;
				}
				}
				
				Index neighborIndex = GetTrueIndex(adjacentIndex);
				bool isErrorValue = ErrorCheckIndex(neighborIndex, false);
				if(isErrorValue == false) {
					T neighbor = Items[neighborIndex.x][neighborIndex.y];
					inItems.Add (neighbor);
				}
			}
			
		}
		
		return inItems;
	}

	/// <summary>
	/// Walks from the element's cell one step at a time until it leaves the grid, collecting each
	/// cell passed, nulls included; the source comes first only when includeSource is set. An
	/// element not in the grid, or a direction other than the four single ones, gives just the
	/// optional source.
	/// </summary>
	public List<T> GetAllInDirection(T inElement, GridDirection inDirection, bool includeSource = false) {
		List<T> inItems = new List<T>();
		if(includeSource) {
			inItems.Add(inElement);
		}

		Index index = GetIndex (inElement);
		while(IsValidIndex(index)) {
			switch(inDirection) {
			case GridDirection.Left: {
				index.x--;
				break;
			}
			
			case GridDirection.Right: {
				index.x++;
				break;
			}
			
			case GridDirection.Up: {
				index.y++;
				break;
			}
			
			case GridDirection.Down: {
				index.y--;
				break;
			}

			default: {
				return inItems;
			}
			}

			// The step past the edge fails this check, so nothing is added and the loop condition
			// then ends the walk.
			Index neighborIndex = GetTrueIndex(index);
			bool isErrorValue = ErrorCheckIndex(neighborIndex, false);
			if(isErrorValue == false) {
				T neighbor = Items[neighborIndex.x][neighborIndex.y];
				inItems.Add (neighbor);
			}
		}

		return inItems;
	}

	/// <summary>
	/// List.Contains uses Equals, so a null inQuery gives true when any in-range neighbour cell is
	/// empty.
	/// </summary>
	public bool IsCardinalAdjacent(T inBase, T inQuery) {
		List<T> component = GetCardinalAdjacent (inBase);
		return component.Contains(inQuery);
	}

	/// <summary>
	/// Compares by reference with the four neighbours, testing right, left, up, down in that order;
	/// returns None when either argument is null or inTo is not directly adjacent.
	/// </summary>
	public GridDirection GetDirectionalRelationship(T inFrom, T inTo) {
		if(inFrom != null && inTo != null) {
			T right = GetRight(inFrom);
			T left = GetLeft(inFrom);
			T down = GetDown(inFrom);
			T up = GetUp(inFrom);

			if(inTo == right) {
				return GridDirection.Right;
			} else if(inTo == left) {
				return GridDirection.Left;
			} else if(inTo == up) {
				return GridDirection.Up;
			} else if(inTo == down) {
				return GridDirection.Down;
			}
		}

		return GridDirection.None;
	}

	/// <summary>
	/// Uses the first flag set in the order Up, Left, Down, Right, so Up | Right yields the upper
	/// neighbour; null if none of the four is set or the neighbour is outside.
	/// </summary>
	public T GetInDirection(T inSource, GridDirection direction) {
		if((direction & GridDirection.Up) != 0) {
			return GetUp(inSource);
		}

		if((direction & GridDirection.Left) != 0) {
			return GetLeft(inSource);
		}

		if((direction & GridDirection.Down) != 0) {
			return GetDown(inSource);
		}

		if((direction & GridDirection.Right) != 0) {
			return GetRight(inSource);
		}

		return null;
	}

	public T GetUp(T inSource) {
		return GetUp(GetIndex(inSource), 1);
	}

	public T GetUp(T inSource, int inStep) {
		return GetUp(GetIndex(inSource), inStep);
	}

	/// <summary>
	/// Up is +y. Reads with out-of-range permitted, so stepping off the grid gives null instead of
	/// an exception; GetDown, GetLeft and GetRight follow the same pattern.
	/// </summary>
	public T GetUp(Index inSourceIndex, int inStep = 1) {
		Index index = new Index(inSourceIndex.x, inSourceIndex.y + inStep);

		return Get(index, true);
	}

	public T GetDown(T inSource) {
		return GetDown(GetIndex(inSource), 1);
	}

	public T GetDown(T inSource, int inStep) {
		return GetDown(GetIndex(inSource), inStep);
	}

	public T GetDown(Index inSourceIndex, int inStep = 1) {
		Index index = new Index(inSourceIndex.x, inSourceIndex.y - inStep);

		return Get(index, true);
	}

	public T GetLeft(T inSource) {
		return GetLeft(GetIndex(inSource), 1);
	}

	public T GetLeft(T inSource, int inStep) {
		return GetLeft(GetIndex(inSource), inStep);
	}

	public T GetLeft(Index inSourceIndex, int inStep = 1) {
		Index index = new Index(inSourceIndex.x - inStep, inSourceIndex.y);

		return Get(index, true);
	}

	public T GetRight(T inSource) {
		return GetRight(GetIndex(inSource), 1);
	}
	
	public T GetRight(T inSource, int inStep) {
		return GetRight(GetIndex(inSource), inStep);
	}
	
	public T GetRight(Index inSourceIndex, int inStep = 1) {
		Index index = new Index(inSourceIndex.x + inStep, inSourceIndex.y);
		
		return Get(index, true);
	}

	/// <summary>
	/// Always raises OnGridChanged; throws ArgumentOutOfRangeException before writing if the
	/// position is outside.
	/// </summary>
	public void Set(Index inIndex, T inValue) {
		Set(inIndex, inValue, true);
	}

	/// <summary>
	/// The notification flag lets Swap write two cells while raising at most one change.
	/// </summary>
	private void Set(Index inIndex, T inValue, bool inNotifyGridChanged) {
		Index trueIndex = GetTrueIndex(inIndex);
		ErrorCheckIndex(trueIndex, true);

		Items[trueIndex.x][trueIndex.y] = inValue;

		if(inNotifyGridChanged) {
			InvokeGridChanged();
		}
	}

	public void Set(int inX, int inY, T inValue) {
		Set(new Index(inX, inY), inValue);
	}

	/// <summary>
	/// Empties the element's cell, then moves it by the distance, overwriting any element at the
	/// destination. If the destination is outside, the element is left out of the grid and the
	/// returned index is out of range, so check it with IsValidIndex. Each write notifies, so a
	/// successful move raises OnGridChanged twice.
	/// </summary>
	public Index Shift(T inT, int inDistanceX, int inDistanceY) {
		Index oldIndex = GetIndex(inT);
		if(oldIndex.IsValid()) {
			this.Set(oldIndex, null);
			
			oldIndex.x += inDistanceX;
			oldIndex.y += inDistanceY;
			
			if(this.IsValidIndex(oldIndex)) {
				this.Set(oldIndex, inT);
			}
			return oldIndex;
		}
		
		return Index.Invalid;
	}

	public void Swap(T t1, T t2, bool inNotifyGridChanged) {
		Swap(GetIndex(t1), GetIndex(t2), inNotifyGridChanged);
	}

	public void Swap(int x1, int y1, int x2, int y2, bool inNotifyGridChanged) {
		Swap(new Index(x1, y1), new Index(x2, y2), inNotifyGridChanged);
	}

	/// <summary>
	/// Swaps only when both positions are in range and hold non-null cells; otherwise nothing
	/// changes. The first write is silent and the second follows inNotifyGridChanged, so listeners
	/// hear of the swap at most once.
	/// </summary>
	public void Swap(Index inIndexA, Index inIndexB, bool inNotifyGridChanged) {
		T a = Get(inIndexA, true);
		T b = Get(inIndexB, true);

		if(a != null && b != null) {
			Set(inIndexB, a, false);
			Set(inIndexA, b, inNotifyGridChanged);
		}
	}

	/// <summary>
	/// Checks a storage index against the real list sizes rather than Width/Height and returns true
	/// on error; with inThrowException it logs the public range and the storage index, then throws.
	/// </summary>
	private bool ErrorCheckIndex(Index inIndex, bool inThrowException) {
		bool errorValue = false;
		if(inIndex.x < 0 || inIndex.x >= Items.Count) {
			errorValue = true;
		}
		else {
			List<T> list = Items[inIndex.x];
			if(inIndex.y < 0 || inIndex.y >= list.Count) {
				errorValue = true;
			}
		}

		if(errorValue && inThrowException) {
			Debug.LogError(string.Format("Range for grid is {0},{1} to {2},{3}, true index was {4},{5}", MinX, MinY, MaxX, MaxY, inIndex.x, inIndex.y));
			throw new ArgumentOutOfRangeException();
		}

		return errorValue;
	}

	public void InvokeGridChanged() {
		if(OnGridChanged != null) {
			OnGridChanged();
		}
	}

	/// <summary>
	/// foreach uses the returned enumerator by pattern through MoveNext and Current, since it
	/// implements no interface.
	/// </summary>
	public GridEnumerator GetEnumerator() {
		return new GridEnumerator(this);
	}

	/// <summary>
	/// Walks public coordinates column by column: y runs from MinY to MaxY - 1, then x advances.
	/// Reset puts y one before MinY so the first MoveNext lands on (MinX, MinY). Bounds are read
	/// live, so resizing during a walk changes where it stops.
	/// </summary>
	public class GridEnumerator {
		private int _positionX;
		private int _positionY;
		private Grid<T> _grid;

		public GridEnumerator(Grid<T> inGrid) {
			_grid = inGrid;
			Reset();
		}

		public bool MoveNext() {
			_positionY += 1;
			if(_positionY >= _grid.MaxY) {
				_positionX++;
				if(_positionX < _grid.MaxX) {
					_positionY = _grid.MinY;
				}
			}
			return _positionX < _grid.MaxX && _positionY < _grid.MaxY;
		}

		public void Reset() {
			_positionX = _grid.MinX;
			_positionY = _grid.MinY - 1;
		}

		public Index GetIndex () {
			return new Index(_positionX, _positionY);
		}

		/// <summary>
		/// Reads through Get without permitting out-of-range, so reading before the first MoveNext,
		/// or after it returns false, throws.
		/// </summary>
		public T Current {
			get {
				return _grid.Get(_positionX, _positionY); 
			}
		}
	}

	[System.Diagnostics.Conditional("LOG_ENABLED")]
	private void Log(Index inIn, Index inOut) {
	}

	/// <summary>
	/// Manhattan distance in cells: (1,2) and (4,0) give 3 + 2 = 5. Returns 0 when either element
	/// is missing, the same as for a single cell.
	/// </summary>
	public int GetDistance(T a, T b) {
		Index indexA = GetIndex(a);
		Index indexB = GetIndex(b);
		if(indexA.IsValid() && indexB.IsValid()) {
			int xDistance = Mathf.Abs(indexA.x - indexB.x);
			int yDistance = Mathf.Abs(indexA.y - indexB.y);
			return xDistance + yDistance;
		}

		return 0;
	}
}
