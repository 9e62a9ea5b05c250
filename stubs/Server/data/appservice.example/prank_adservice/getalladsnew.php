{
 "data": [
  {
   "app_name": "Bubble Pop",
   "package_name": "com.example.bubblepop",
   "app_icon": "http://appservice.example/prank_adservice/icons/bubblepop.png"
  },
  {
   "app_name": "Candy Trail",
   "package_name": "com.example.candytrail",
   "app_icon": "http://appservice.example/prank_adservice/icons/candytrail.png"
  },
  {
   "app_name": "Jewel Quest",
   "package_name": "com.example.jewelquest",
   "app_icon": "http://appservice.example/prank_adservice/icons/jewelquest.png"
  },
  {
   "app_name": "Fruit Link",
   "package_name": "com.example.fruitlink",
   "app_icon": "http://appservice.example/prank_adservice/icons/fruitlink.png"
  },
  {
   "app_name": "Gem Rush",
   "package_name": "com.example.gemrush",
   "app_icon": "http://appservice.example/prank_adservice/icons/gemrush.png"
  },
  {
   "app_name": "Star Swap",
   "package_name": "com.example.starswap",
   "app_icon": "http://appservice.example/prank_adservice/icons/starswap.png"
  },
  {
   "app_name": "Cookie Jam",
   "package_name": "com.example.cookiejam",
   "app_icon": "http://appservice.example/prank_adservice/icons/cookiejam.png"
  }
 ]
}