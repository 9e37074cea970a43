namespace Labs.Filtering
{
	using System.Windows.Controls;

	/// <summary>
	/// 文档中显示结果的表格
	/// </summary>
	public class FilteringDataGrid : DataGrid
	{
	}
}
