namespace RentaZa.PlayBack
{
    /// <summary>
    /// A grid column chosen in Form_GridProperties: Name matches the DataGridViewColumn, and
    /// DisplayText becomes its header.
    /// </summary>
    public class GridColumnInfo
    {
        public string Name { get; set; }
        public string DisplayText { get; set; }
    }
}
