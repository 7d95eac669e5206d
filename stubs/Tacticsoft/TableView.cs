using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Tacticsoft
{
	public class TableView : UnityEngine.MonoBehaviour
	{
		public ITableViewDataSource dataSource { get; set; }
		public TableViewCell GetReusableCell(string reuseIdentifier) => default;
	}
}
