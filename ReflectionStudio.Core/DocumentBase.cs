namespace ReflectionStudio.Components.UserControls
{
	using System.Collections.Generic;
	using System.Windows.Controls;

	/// <summary>
	/// 报表外壳中的文档
	/// </summary>
	public class DocumentBase : UserControl
	{
		/// <summary>
		/// 外壳建立文档后传入参数
		/// </summary>
		public virtual void SetUp(Dictionary<string, object> dicParamater)
		{
		}
	}
}
