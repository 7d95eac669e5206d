using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Tacticsoft
{
	public class TableViewCell : UnityEngine.MonoBehaviour
	{
		public virtual string reuseIdentifier { get; set; }
	}
}
