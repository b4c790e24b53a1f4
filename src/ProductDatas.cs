/*
 * A list item that groups several ProductData entries, starting with an empty list.
 */
using System.Collections.Generic;

public class ProductDatas : ListDataBase
{
    public List<ProductData> productDatas = new List<ProductData>();

    public ProductDatas()
    {
    }
}
