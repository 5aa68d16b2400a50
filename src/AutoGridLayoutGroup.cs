/*
 * Resizes the cells of the GridLayoutGroup on the same object so that a set number of columns
 * and/or rows fills the parent RectTransform. It does this once in Start and again on every
 * Update, and ExecuteInEditMode makes it run in the editor too. Each enabled axis gets (parent
 * size minus twice the extra margin, minus the spacing between cells, minus the padding) divided
 * by the count. An axis whose use flag is off keeps the grid's current cell size.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(GridLayoutGroup))]
public class AutoGridLayoutGroup : MonoBehaviour {
	[SerializeField]
	bool _useXSpace;
	[SerializeField]
	float _XSpace;
	[SerializeField]
	int _numberColums;
	[SerializeField]
	bool _useYSpace;
	[SerializeField]
	float _YSpace;
	[SerializeField]
	int _numberRows;

	GridLayoutGroup _gridLayoutGroup;
	RectTransform _rectTransform;

	Vector2 aux;

	void Start () {
		_gridLayoutGroup = GetComponent<GridLayoutGroup>();
		if(transform.parent != null){
			_rectTransform = transform.parent.GetComponent<RectTransform>();			
		}
		if(_gridLayoutGroup != null && _rectTransform != null){
			float widthParent = _rectTransform.rect.width;
			float heightParent = _rectTransform.rect.height;
			// Example: parent width 500, _XSpace 10, spacing.x 5, 4 columns and no padding give
			// (500-20-15-0)/4 = 116.25 per cell. A column count of 0 divides by zero, which gives
			// infinity or NaN.
			float widthCells = (widthParent-2*_XSpace-_gridLayoutGroup.spacing.x*(_numberColums-1)-_gridLayoutGroup.padding.horizontal)/_numberColums;
			float heightCells = (heightParent-2*_YSpace-_gridLayoutGroup.spacing.y*(_numberRows-1)-_gridLayoutGroup.padding.vertical)/_numberRows;
			
			if(_useXSpace){
				aux.x = widthCells;
			}
			else{
				aux.x = _gridLayoutGroup.cellSize.x;
			}
			if(_useYSpace){
				aux.y = heightCells;
			}
			else{
				aux.y = _gridLayoutGroup.cellSize.y;
			}
			
			_gridLayoutGroup.cellSize = aux;
		}
	}
	
	void Update () {
		// Update only works after Start has found both the grid and the parent RectTransform;
		// otherwise it returns at once.
		if(_gridLayoutGroup == null || _rectTransform == null){
			return;
		}
		// The parent rect is read again each frame, so the cells follow the parent when it is
		// resized.
		float widthParent = transform.parent.GetComponent<RectTransform>().rect.width;
		float heightParent = transform.parent.GetComponent<RectTransform>().rect.height;
		float widthCells = (widthParent-2*_XSpace-_gridLayoutGroup.spacing.x*(_numberColums-1)-GetComponent<GridLayoutGroup>().padding.horizontal)/_numberColums;
		float heightCells = (heightParent-2*_YSpace-GetComponent<GridLayoutGroup>().spacing.y*(_numberRows-1)-GetComponent<GridLayoutGroup>().padding.vertical)/_numberRows;
		
		if(_useXSpace){
			aux.x = widthCells;
		}
		else{
			aux.x = GetComponent<GridLayoutGroup>().cellSize.x;
		}
		if(_useYSpace){
			aux.y = heightCells;
		}
		else{
			aux.y = GetComponent<GridLayoutGroup>().cellSize.y;
		}
		
		GetComponent<GridLayoutGroup>().cellSize = aux;
	}
}
